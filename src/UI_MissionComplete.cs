/// <summary>
/// Adds nothing to UIDialog; Program lists it by its type name.
/// </summary>
public class UI_MissionComplete : UIDialog
{
}
