/// <summary>
/// An empty UIDialog subclass; Program prints only its type name.
/// </summary>
public class UITip600_LoginTipC : UIDialog
{
}
