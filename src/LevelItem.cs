using UnityEngine;

// 레벨 선택 시 아이템.
public class LevelItem : MonoBehaviour
{
    // 스테이션 번호와 싱크하고 있기 때문에 디비 작업 시 이를 밀지 않도록 주의한다.
    public int[] stations;				// 스테이션 위치 정보.

    /// <summary>
    /// Used as an index into the route info's routeClass when the chosen route is loaded.
    /// </summary>
    public int tier;					// 챕터.
    public int weather;					// 날씨 정보.
    public int time;					// 시간대 정보.
}
