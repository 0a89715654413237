/// <summary>
/// Receives selection and activation of an indexed item and says whether it can be blocked.
/// </summary>
public interface UserInterfaceListener
{
	bool isBlockable();
	void Selected (int idx);
	void Activated (int idx);
}
