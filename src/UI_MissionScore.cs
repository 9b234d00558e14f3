/// <summary>
/// An empty UIDialog subclass; Program prints only its type name.
/// </summary>
public class UI_MissionScore : UIDialog
{
}
