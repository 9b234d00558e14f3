/// <summary>
/// Declares no members, so it behaves exactly as a UIDialog does.
/// </summary>
public class UI_Guide_Battle2 : UIDialog
{
}
