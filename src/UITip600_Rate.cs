/// <summary>
/// Declares no members, so it behaves exactly as a UIDialog does.
/// </summary>
public class UITip600_Rate : UIDialog
{
}
