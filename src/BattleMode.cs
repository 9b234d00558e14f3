/// <summary>
/// The chosen battle mode, saved as JSON by DataBattleMode.
/// </summary>
public class BattleMode
{
	public Define.Mode mode = Define.Mode.normal;
}
