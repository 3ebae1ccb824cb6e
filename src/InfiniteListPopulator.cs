/*
 * Shows a long ArrayList through a small pool of row prefabs under a UITable, rebinding rows as
 * they scroll out of view instead of creating one object per element. InitTableView, and
 * RefreshTableView or JumpIndex which reuse the stored copy, rebuild the pool, bind rows from a
 * start index and schedule RepositionList. dataTracker links each bound data index to its pool
 * slot; a row reporting itself hidden lets ItemIsInvisible move far-off rows by a whole pool
 * height and rebind them. Press and click calls from rows are passed on to event subscribers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InfiniteListPopulator : MonoBehaviour {
	
	/////////////////////////////////////////////////////////////////
	//List Item Behaviour
	/////////////////////////////////////////////////////////////////
	public delegate void InfiniteItemIsClicked(int itemDataIndex);
	
	public delegate void InfiniteItemIsPressed(int itemDataIndex, bool isDown);
	
	/////////////////////////
	//Properties
	/////////////////////////
	public float cellHeight = 94f;	//세로
	/// <summary>
	/// Overwritten by RefreshPool as clip height / cellHeight + extraBuffer, so the initial 6 only
	/// matters before the first InitTableView.
	/// </summary>
	private int poolSize = 6;		//아이템 개수

	public Transform itemPrefab;
	
	private List<Transform> itemsPool = new List<Transform>();
	
	/////////////////////////
	//protected variables
	/////////////////////////
	[HideInInspector]
	public UIScrollView draggablePanel;
	
	private  UITable table;
	
	/// <summary>
	/// Spare rows beyond those that fit the clip; half of it (5) is also how far from a hidden row
	/// ItemIsInvisible starts looking for rows to recycle.
	/// </summary>
	private int extraBuffer = 10;
	
	/// <summary>
	/// Key is a bound data index, value the pool slot (itemNumber) showing it; only bound indices
	/// are present, so it doubles as the set of elements currently on rows.
	/// </summary>
	private Hashtable dataTracker = new Hashtable();
	
	private int scrollCursor;
	
	private int startIndex;
	
	private ArrayList originalData = new ArrayList();
	
	private ArrayList dataList = new ArrayList();
	
	/// <summary>
	/// Set while ItemIsInvisible rebinds rows; a call that finds it set waits one frame first.
	/// </summary>
	private bool isUpdatingList;
	
	/////////////////////////
	//events
	/////////////////////////
	public event InfiniteItemIsPressed InfiniteItemIsPressedEvent;
	
	public event InfiniteItemIsClicked InfiniteItemIsClickedEvent;
	
	/////////////////////////
	//demo code
	/////////////////////////
	public void StartDemo() {
		ArrayList dataList = new ArrayList();
		for(int i = 0; i < 500; i++) {
			string itemData = i.ToString();
			
			dataList.Add(itemData);
		}
		
		InitTableView(dataList, 0);
	}

	public void StartDemo2() {
		ArrayList dataList = new ArrayList();
		
		List<KakaoGameFriends.KakaotalkFriend> friends = new List<KakaoGameFriends.KakaotalkFriend>();
		friends.Clear();
		
		foreach(KeyValuePair<string, KakaoGameFriends.KakaotalkFriend> pair in KakaoGameFriends.Instance.kakaotalkFriends)
		{
			if(pair.Value != null)
			{
				
				friends.Add(pair.Value);
			}
		}

		// Order: friends with messages not blocked first, then those on supported devices, then by
		// nickname.
		friends.Sort(( friend1, friend2) => {
			if(friend1.messageBlocked && !friend2.messageBlocked)
				return 1;
			else if(!friend1.messageBlocked && friend2.messageBlocked)
				return -1;
			else if(friend1.supportedDevice && !friend2.supportedDevice)
				return -1;
			else if(!friend1.supportedDevice && friend2.supportedDevice)
				return 1;
			else return friend1.nickname.CompareTo(friend2.nickname);
		});
		
		for(int i = 0; i < friends.Count; i++) {
			dataList.Add(friends[i]);
		}
		
		Debug.Log(KakaoGameFriends.Instance.kakaotalkFriends.Count);
		
		InitTableView(dataList, 0);
	}
	//////////////////////////////////////
	//Class Methods
	//////////////////////////////////////
	void Awake() {
		if(itemPrefab == null)	
			Debug.LogError("InfiniteListPopulator:: itemPrefab is not assigned");
		draggablePanel = GetComponent<UIScrollView>();	
		table = draggablePanel.transform.GetComponentInChildren<UITable>();
	}
	
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		
	}
	
	//startIndex를 강제로 셋팅하고 강제로 다시 그림.
	//그냥 JumpIndex 한뒤에 RefreshTableView 한다고 보면 된다.
	public void JumpIndex(int inStartIndex) 
	{
		SetStartIndex(inStartIndex);
		RefreshTableView();
	}
	
	//startIndex를 강제로 셋팅하는 함수
	private void SetStartIndex(int inStartIndex) 
	{
		// Keeps startIndex unless the new value is below the last index: with 10 items, 8 is taken
		// but 9 is ignored, and JumpIndex then redraws from the old start.
		if( dataList.Count-1 > inStartIndex)
		{
			startIndex = inStartIndex;
		}
	}
	
	//다시 그릴때 인자 넘길 필요없게 데이터 백업함
	public void SetOriginalData(ArrayList inDataList)
	{
		this.originalData = new ArrayList(inDataList);
	}

	//이미 데이터가 셋팅된 상태에서 그냥 다시 그림.
	public void RefreshTableView()
	{
		// Only warns; InitTableView still runs and leaves every pool row inactive.
		if(this.originalData == null || this.originalData.Count == 0){
			Debug.LogWarning("InfiniteListPopulator.InitTableView() trying to refresh with no data");
		}
		
		InitTableView(this.originalData, startIndex);	
	}	
	
	//스크롤뷰 갱신
	public void InitTableView(ArrayList inDataList, int inStartIndex = 0) {
		InitTableViewImp(inDataList, inStartIndex);
	}
	
	//외부에서 index에 해당하는 model을 리턴 받을때는 GetItem()을 호출 할 것.
	public T GetItem<T>(int itemIndex)
	{
		return (T)dataList[itemIndex];
	}

	//스크롤뷰 갱신
	private void InitTableViewImp(ArrayList inDataList, int inStartIndex) {
		// Rebuilding the pool discards all rows, so dataTracker is cleared and every row rebound
		// below.
		RefreshPool();
		
		this.startIndex = inStartIndex;
		this.scrollCursor = inStartIndex;
		dataTracker.Clear();
		
		originalData = new ArrayList(inDataList);  //이건 백업용임 (나중에 다시 갱신하고 싶을때 쓰임)
		dataList = new ArrayList(inDataList); //실제 사용 데이터
		
		int poolIndex = 0;
		
		// Binds at most poolSize consecutive elements from startIndex; GetItemFromPool returns
		// null past the pool and stops the loop, and unused slots stay inactive.
		for(int i = startIndex; i < dataList.Count; i++) {
			Transform item = GetItemFromPool(poolIndex);
			if(item == null) 
				break;
			InitListItemWithIndex(item, i, poolIndex);
			poolIndex++;
		}
		
		// Delayed so the rows destroyed in RefreshPool, which Unity removes only at frame end, are
		// gone before the table lays out its children.
		Invoke("RepositionList", 0.1f);
	}
	
	private void RepositionList() {
		table.Reposition();
		// Scrolls back to the top, then places slot i at y = -(cellHeight/2 + cellHeight*i): with
		// 94, slot 0 sits at -47 and slot 1 at -141. Slot order matches data order here because
		// InitTableViewImp binds slot i to startIndex + i.
		draggablePanel.SetDragAmount(0, 0, false);
		for(int i = 0; i < itemsPool.Count; i++) {
			Transform item = itemsPool[i];
			item.localPosition = new Vector3(
				item.localPosition.x,
				-((cellHeight/2) + (cellHeight * i)),
				item.localPosition.z
				);
		}
	}

	//dataList에 있는 item(model)을 초기화
	private void InitListItemWithIndex(Transform item, int dataIndex, int poolIndex) {
		item.GetComponent<InfiniteItemBehavior>().itemDataIndex = dataIndex;
		
		item.GetComponent<InfiniteItemBehavior>().Init(dataList[dataIndex]);
		item.GetComponent<InfiniteItemBehavior>().listPopulator = this;

		item.GetComponent<InfiniteItemBehavior>().panel = draggablePanel.panel;

		// Hashtable.Add throws on a key already present, which is why InitTableViewImp clears
		// dataTracker before binding.
		dataTracker.Add(itemsPool[poolIndex].GetComponent<InfiniteItemBehavior>().itemDataIndex, //key=dataIndex, //ID
		                itemsPool[poolIndex].GetComponent<InfiniteItemBehavior>().itemNumber); //value=poolIndex    인덱스
	
	}


	//보이는놈은 그냥 갱신및 배치만 변경 (아이템의 종류는 그대로임)
	private void PrepareListItemWithIndex(Transform item, int newIndex, int oldIndex) {
		
		// Jumps the row a whole pool height: up when it is rebound to an earlier element, down for
		// a later one; with poolSize 15 and cellHeight 94 that is 1410 units.
		if(newIndex < oldIndex) 
						item.localPosition += new Vector3(0, poolSize * cellHeight, 0);
				else
						item.localPosition -= new Vector3(0, poolSize * cellHeight, 0);
		
		item.GetComponent<InfiniteItemBehavior>().itemDataIndex = newIndex;   // 데이타 갱신
		
		item.GetComponent<InfiniteItemBehavior>().Init(dataList[newIndex]);  //새로히 그림.
		
		// The slot is read from the old key before that key is removed; the new key must not
		// already be bound or Add throws.
		dataTracker.Add(newIndex, (int)dataTracker[oldIndex]); //insert
		dataTracker.Remove(oldIndex); // delete
	}

	private void ChangeSectionToItem(Transform item, int newIndex, int oldIndex) {
		int itemCount = 0;
        Vector3 itemPos = Vector3.zero;
		
		itemPos = item.localPosition;

		Destroy(item.gameObject);
		item = (Transform)Instantiate(itemPrefab);
		item.parent = table.transform;
		item.localPosition = itemPos;
		item.GetComponent<InfiniteItemBehavior>().itemNumber = itemCount;
		item.GetComponent<InfiniteItemBehavior>().listPopulator = this;
		item.GetComponent<InfiniteItemBehavior>().panel = draggablePanel.panel;
		
		
		itemsPool[itemCount] = item;
		PrepareListItemWithIndex(item, newIndex, oldIndex);
	}
	
	//아이템이 invisible이 되면
	public IEnumerator ItemIsInvisible(int itemNumber) {
		
		if(isUpdatingList) {
			yield return null;
		}
		
		isUpdatingList = true;
		// With no more elements than rows everything is already bound, so there is nothing to
		// recycle.
		if(dataList.Count > poolSize) {
			Transform item = itemsPool[itemNumber];
			int itemDataIndex = 0;
			
			
			itemDataIndex = item.GetComponent<InfiniteItemBehavior>().itemDataIndex;
			int indexToCheck = 0;							// dataTracker<ID,IndexInItems>
			InfiniteItemBehavior infItem = null;
			
			
			// The next element still visible means this row left on the side of lower indices.
			// Starting 5 below it, hidden bound rows are rebound poolSize ahead, walking down
			// until an unbound index; e.g. hidden row 20 with poolSize 15 moves 15 to 30, then 14
			// to 29.
			if(dataTracker.ContainsKey(itemDataIndex + 1)) {
				infItem = itemsPool[(int)dataTracker[itemDataIndex + 1]].GetComponent<InfiniteItemBehavior>();  
				if(infItem != null && infItem.verifyVisibility()) {
					indexToCheck = itemDataIndex - (extraBuffer/2);
					if(dataTracker.ContainsKey(indexToCheck)) {
						for(int i = indexToCheck; i >= 0; i--) {
							if(dataTracker.ContainsKey(i)) {
								infItem = itemsPool[(int)dataTracker[i]].GetComponent<InfiniteItemBehavior>();
								if(infItem != null && !infItem.verifyVisibility()) {
									item = itemsPool[(int)dataTracker[i]];
									// Skips rebinding when i + poolSize would run past dataList.
									if(((i + poolSize) < dataList.Count) && (i > -1))
										PrepareListItemWithIndex(item, (i + poolSize), i);
								}
							}else{
								scrollCursor = itemDataIndex - 1;
								break;
							}
						}
					}
				}
			}
			// Mirror case: the previous element is still visible, so from 5 above the hidden row
			// upward, hidden bound rows are rebound poolSize earlier until an unbound index.
			if(dataTracker.ContainsKey(itemDataIndex - 1)) {
				infItem = itemsPool[(int)dataTracker[itemDataIndex - 1]].GetComponent<InfiniteItemBehavior>();
				if(infItem != null && infItem.verifyVisibility()) {
	      			indexToCheck = itemDataIndex + (extraBuffer/2);
					if(dataTracker.ContainsKey(indexToCheck)) {
						for(int i = indexToCheck; i < dataList.Count; i++) {
							if(dataTracker.ContainsKey(i)) {
								infItem = itemsPool[(int)dataTracker[i]].GetComponent<InfiniteItemBehavior>();
								if(infItem != null && !infItem.verifyVisibility()) {
									item = itemsPool[(int)dataTracker[i]];
									if(((i - poolSize) > -1) && (i < dataList.Count))
										PrepareListItemWithIndex(item, (i - poolSize), i);
								}
							}else{
								scrollCursor = itemDataIndex + 1;
								break;
							}
						}
					}
				}
			}
		}
		isUpdatingList = false;		
	}
	
	//////////////////////////////////////
	//pressing and clicking events
	//////////////////////////////////////
	public void itemIsPressed(int itemDataIndex, bool isDown) {
		if(InfiniteItemIsPressedEvent != null) {
			InfiniteItemIsPressedEvent(itemDataIndex, isDown);
		}
	}
	
	public void itemClicked(int itemDataIndex) {
		if(InfiniteItemIsClickedEvent != null) {
			InfiniteItemIsClickedEvent(itemDataIndex);
		}
	}
	
	//////////////////////////////////////
	//Item pooling methods
	//////////////////////////////////////
	private Transform GetItemFromPool(int i) {
		if(i >= 0 && i < poolSize) {
			itemsPool[i].gameObject.SetActive(true);
			return itemsPool[i];
		}
		return null;
	}

	void RefreshPool() {
		// Integer truncation: a 470-unit clip with cellHeight 94 gives 5 + 10 = 15 rows.
		poolSize = (int)(draggablePanel.panel.baseClipRegion.w / cellHeight) + extraBuffer;
		
		for(int i = 0; i < itemsPool.Count; i++) {
			Destroy(itemsPool[i].gameObject);
		}
		
		itemsPool.Clear(); //클리어시킴.
		
		for(int i = 0; i < poolSize; i++) {
			Transform item = (Transform)Instantiate(itemPrefab);
			item.gameObject.SetActive(false);
			item.GetComponent<InfiniteItemBehavior>().itemNumber = i;
			item.parent = table.transform;
			itemsPool.Add(item);
		}
	}
}
