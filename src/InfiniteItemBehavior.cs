/*
 * Each pooled list row watches its own visibility: while the owning scroll view moves vertically
 * it tests its background sprite against the panel clip, enables its collider only when shown, and
 * on hiding hands its pool slot to InfiniteListPopulator.ItemIsInvisible as a coroutine.
 */
using UnityEngine;

public class InfiniteItemBehavior : MonoBehaviour {
	
	//////////////////////////////////////////////////////////////////////
	//Do not change/////////////////////////////////////////////////////
	public UISprite backgroundSprite;

	public UIPanel panel;
	
	public InfiniteListPopulator listPopulator;

	public int itemNumber;
	
	public int itemDataIndex;
	
	private BoxCollider thisCollider;
	//////////////////////////////////////////////////////////////////////
	
	private bool isVisible = true;
	
	// Use this for initialization
	void Start () {
		thisCollider = GetComponent<BoxCollider>();
		transform.localScale = new Vector3(1f,1f,1f);
	}
	
	// Update is called once per frame
	void Update () {
		if(listPopulator != null) {
			if(Mathf.Abs(listPopulator.draggablePanel.currentMomentum.y) > 0)
				CheckVisibilty();
		}
	}


	public bool verifyVisibility()
	{
		return panel.IsVisible(backgroundSprite);
	}
	
	private void CheckVisibilty() {
		bool visibilityState = panel.IsVisible(backgroundSprite);
		// Acts only on a change, so ItemIsInvisible starts once per hide, not every frame.
		if(visibilityState != isVisible) {
			isVisible = visibilityState;
			thisCollider.enabled = isVisible;
			
			if(!isVisible) {
				StartCoroutine(listPopulator.ItemIsInvisible(itemNumber));
			}
		}
	}
	
	public virtual void Init(System.Object data) {}
}
