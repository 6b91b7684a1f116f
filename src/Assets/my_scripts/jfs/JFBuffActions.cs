/// <summary>
/// Groups start, update, exit and round-count callbacks, typed by JFBuff's delegates.
/// </summary>
public class JFBuffActions
{
	public JFBuff.BuffAction start_action;
	public JFBuff.BuffAction update_action;
	public JFBuff.BuffAction exit_action;
	public JFBuff.RoundCountAction round_count;
}
