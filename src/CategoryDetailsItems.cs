using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the UI references for one item row in a category details list.
/// </summary>
public class CategoryDetailsItems : MonoBehaviour {

    public Image ThumbNail;
    public Text Model_Name,Status,Model_Category;
    public Image Status_Image;

    void Start () {
	
	}


	
	// Update is called once per frame
	void Update () {
	
	}
}
