/// <summary>
/// Lets a mesh be highlighted and then returned to normal on demand.
/// </summary>
public interface Highlightable
{	
	void HighlightMesh();
	void UnHighlightMesh();
}
