using UnityEngine;

/// <summary>
/// Class : CardsShowerController
/// 卡牌展示器
/// </summary>
public class CardsShowerController : MonoBehaviour
{
    private static CardsShowerController mInstance = null;

    // 图标对象
    private UISprite mIcon;

    public static CardsShowerController Instance()
    {
        return mInstance;
    }

    /// <summary>
    /// 初始化界面元素
    /// </summary>
    public void Initiate()
    {

    }

    void Start()
    {
        // Instance is set in Start, so it stays null until this object's first frame.
        mInstance = this;
    }
}
