/*
 * Maps a slot button to its ChestManager inventory index and opens that slot's chest on click.
 */
using UnityEngine;

public class ChestSlot : MonoBehaviour 
{
	private ChestManager _manager;
	private int _index;

	private void Awake()
	{
		_manager = ChestManager.Instance;
		
		string[] indexes = gameObject.name.Split(new char[]{'_'});
		
		// Name parts 1 and 2 are the 1-based row and column, with four columns per row: "Slot_2_3"
		// gives 4 + 2 = 6.
		_index = (int.Parse(indexes[1]) - 1) * 4 +  int.Parse(indexes[2])  - 1;
	}

	private void Update()
	{

	}
	
	public void OnClick()
	{
		_manager.RemoveChest (_index);
	}
}
