using UnityEngine;

// 레벨 선택 창.
public class LevelManager : MonoBehaviour
{
    // Use this for initialization
    void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	    
	}

    // 선택한 레벨을 보여주는 프리뷰들.
	public GameObject[] sublevels;
}
