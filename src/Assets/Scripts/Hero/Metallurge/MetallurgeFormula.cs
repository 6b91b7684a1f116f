/// <summary>
/// 冶金相关计算公式
/// </summary>
public class MetallurgeFormula
{
    // 单个女仆减少的时间
    public const int SINGLE_MAID_REDUCE_TIME = 300;
    // 炼金技能百分比基数
    public const int ALCHEMY_SKILL_PERCENT_BASE = 10000;

    /// <summary>
    /// 计算炼金所需时间
    /// </summary>
    public static int GetAlchemyDuration(int formula_time, int reduce_time, int reduce_percent)
    {
        // Example: time 1000, reduce 200, percent 2500 gives 800 * 7500 / 10000 = 600. A negative
        // result is clamped to 0.
        int duration = (formula_time - reduce_time) * (ALCHEMY_SKILL_PERCENT_BASE - reduce_percent) / ALCHEMY_SKILL_PERCENT_BASE;
        return duration > 0 ? duration : 0;
    }

    /// <summary>
    /// 女仆炼金值转换为减少时间的百分比
    /// </summary>
    public static int MaidAlchemyValueToRuduceTimePercent(int all_maids_alchemy_value)
    {
        // The long cast keeps value * 10000 from overflowing int. A total of 600000 maps to 10000
        // (100%), and 60000 maps to 1000 (10%).
        int percent = (int)((long)all_maids_alchemy_value * ALCHEMY_SKILL_PERCENT_BASE / 600000);
        return percent;
    }

    /// <summary>
    /// 计算暴击率
    /// </summary>
    public static float GetCrit(float formula_crit, float add_crit)
    {
        float crit = formula_crit * (1f + add_crit);
        return crit;
    }

    /// <summary>
    /// 女仆炼金值转换为暴击加成
    /// </summary>
    public static float MaidAlchemyValueToCrit(int all_maids_alchemy_value)
    {
        // Same scale as a fraction: 60000 gives 0.1.
        float crit = all_maids_alchemy_value / 600000f;
        return crit;
    }

    /// <summary>
    /// 计算成功率
    /// </summary>
    public static int GetSuccessRate(int formula_success_rate, int add_success_rate)
    {
        // The bonus is in base units: rate 5000 with add 2000 gives 5000 * 12000 / 10000 = 6000.
        int rate = formula_success_rate * (ALCHEMY_SKILL_PERCENT_BASE + add_success_rate) / ALCHEMY_SKILL_PERCENT_BASE;
        return rate;
    }

    /// <summary>
    /// 计算获得的熟练度经验
    /// </summary>
    public static int GetGainProficiencyExp(int formula_proficiency_exp, float add_proficiency_exp)
    {
        int exp = (int)(formula_proficiency_exp * (1f + add_proficiency_exp));
        return exp;
    }

    /// <summary>
    /// 计算炼金所需货币
    /// </summary>
    public static int GetAlchemyNeedCurrency(int formula_need_currency, float reduce_currency)
    {
        // Truncates toward zero: 1000 with 0.25 gives 750.
        int currency = (int)(formula_need_currency * (1f - reduce_currency));
        return currency;
    }

    /// <summary>
    /// 根据炼金等级计算炼金值
    /// </summary>
    public static int GetAlchemyValueFromLevel(int alchemy_level, int initial_value)
    {
        // Example: level 3 with initial 500 gives 3500.
        int value = initial_value + alchemy_level * 1000;
        return value;
    }
}
