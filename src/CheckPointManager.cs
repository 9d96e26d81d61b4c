/*
 * Restores the player craft at level start from the checkpoint chosen by GameData.checkpointNo,
 * placing and enabling each listed object and silently opening doors or lowering feet.
 */
using UnityEngine;

public class CheckPointManager : MonoBehaviour
{
	public GameObject[] startObj;
	public CheckState[] checkPoint;
	private LevelSpecific levelSpecificScr;

    void Start()
	{
		levelSpecificScr = GameObject.Find("LevelSpecific").GetComponent<LevelSpecific>();
		
		int point = GameData.checkpointNo;
		
		// Entry i applies to playerObjs[i]; because OperateDoor and OperateFoot toggle, this
		// assumes each object starts closed and raised.
		for(int i = 0; i < checkPoint[point].data.Length; i++)
		{
			if(checkPoint[point].data[i].tra)
			{
				levelSpecificScr.playerObjs[i].transform.position = checkPoint[point].data[i].tra.position;
				levelSpecificScr.playerObjs[i].transform.rotation = checkPoint[point].data[i].tra.rotation;
				
				levelSpecificScr.playerObjs[i].SetActive(true);
			}
			
			if(checkPoint[point].data[i].doorOpen == true)
			{
				levelSpecificScr.playerObjs[i].SendMessage("OperateDoor", false);
            }

			if(checkPoint[point].data[i].footDown == true)
			{
				levelSpecificScr.playerObjs[i].SendMessage("OperateFoot", false);
            }
		}
	}

	void Update ()
	{	
	}
	
	public void ActivateStartObj()
	{
		startObj[GameData.checkpointNo].SetActive(true);
	}
}
