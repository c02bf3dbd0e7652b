using UnityEngine;
using UnityEngine.UI;

// 로딩 화면 하위 게임오브젝트(메뉴, UI)들을 관리하는 클래스.
public class Menu : MonoBehaviour
{
    // UI.
    public static GameObject MenuObjects;					

	/// <summary>
	/// Assigned in the inspector; the static fields are set by MenuInstantiator at startup.
	/// </summary>
	public UnityEngine.UI.Button startButton;				


    public static GameObject MenuScene;
    public static GameObject MenuSceneCamera;
    public static Transform trainPartParent;

    void Start () 
	{
          
    }	
}
