/*
 * Turns next and previous button activations into comic navigation. Prev steps back a page, while
 * next first skips the current frame, then moves to the next page, and once the comic has no pages
 * left it sends a "nextComic" message carrying this component. A linked Dragable is woken on
 * selection and snapped to centre after each activation.
 */
using UnityEngine;

public class ComicMenu : CUMonoBehaviour, UserInterfaceListener {
	public UserInterfaceItem nextItem;
	public UserInterfaceItem prevItem;
	public LoadingFader fader;
	
	public UserInterfaceItem dragable;
	private Dragable dragableObject;
	
	public int nextScene;
	public int nextComic;
	public string checkForProduct;
	private int prev = 0;
	private int next = 1;
	private Comic comic;
	public bool gameComplete = false;
	public bool midLevel = false;
	
	void Start () {
		if(nextItem!=null)
		{
			nextItem.AddListener(this);
			// Items hand these idx values back in Activated, which is how prev (0) is told apart
			// from next (1).
			nextItem.idx=next;
		}
		if(prevItem!=null)
		{
			prevItem.AddListener(this);
			prevItem.idx=prev;
		}
		if(dragable!=null)
		{
			dragableObject = (Dragable)dragable.GetComponent("Dragable");
			dragable.AddListener(this);
		}
		comic = (Comic)FindObjectOfType(typeof(Comic));
	}
	
	public void Activated(int idx)	{
		if(prev==idx)
		{
			comic.PrevPage();
			if(dragableObject!=null)
			{
				dragableObject.SnapToCenter();
			}
		}else{
			if(!comic.NextFrame())
			{
				if(!comic.NextPage())
				{
					Debug.Log( "Load NextScene" );							
					Messenger<ComicMenu>.Invoke( "nextComic", this );
				}
			}
			if(dragableObject!=null)
			{
				dragableObject.SnapToCenter();
			}
		}
	}
	
	public void Selected(int idx)
	{
		if(dragableObject!=null)
		{
			dragableObject.isAwake=true;
		}
	}
	
	public bool isBlockable()	{
		return true;
	}
	
	public override void CentralUpdate( float dt )
	{
		
	}
}
