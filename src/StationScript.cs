using UnityEngine;
using System.Collections;

/// <summary>
/// Places passengers on a station platform and, on the L key, hides them as loaded onto the train.
/// </summary>
public class StationScript : MonoBehaviour {

	GameObject[] idlePos = new GameObject[20];
	GameObject[] sittingPos = new GameObject[20];
	public GameObject peopleParent;
	public GameObject idleParent;
	public GameObject sittingParent;
	public int station;
    public int spline;

	public GameObject[] walkingParent;

	GameObject[] people;
	int peopleWalk;
	int peopleIdle;
	int peopleSitting;
	int[] type;
	int[] randomPosition;
	int[] randomSitPosition;
	int uniquePeople;
	int totalPeople;
	int state;
	float distanceTrigger;
	int maxPeople;

	public static GameObject train;


	// Use this for initialization
	void Start () {
		maxPeople = 12; 
		// The player's train is at this station within this distance of it (a platform's length).
		distanceTrigger = 20;
		// Randomly Set number of People Walking and Idle
		peopleWalk = Random.Range(3, 4);
		peopleSitting = Random.Range(3, 5);
		// Random.Range with ints excludes the upper bound, so this gives 10 or 11 people, never
		// 12.
		totalPeople = Random.Range(10, maxPeople);



		// Create Array of People and assign their type
		type = new int[totalPeople];
		people = new GameObject[totalPeople];
		randomPosition = new int[totalPeople];
		randomSitPosition = new int[peopleSitting];

		state = 0;
		// The first nine people are existing children AI0 to AI8 under peopleParent; the rest are
		// copies of them.
		uniquePeople = 9;

		// Get Unique People
		for (int i = 0; i < uniquePeople; i++) {

			people [i] = peopleParent.transform.FindChild ("AI" + i).gameObject;

		}

		// Generate Rest
		for (int i = uniquePeople; i < totalPeople; i++) {

			// The int upper bound is exclusive, so copies are drawn only from AI0 to AI7.
			people[i] =Instantiate(people[Random.Range(0,uniquePeople-1)]);
			people[i].transform.parent = peopleParent.transform;
		}
	
		// Assign Idle Positions
		for (int i = 0; i < 20; i++) {

			idlePos[i] = idleParent.transform.FindChild("cp" + i).gameObject;
		}

		// Assign Sitting Positions
		for (int i = 0; i < sittingPos.Length; i++) {
			sittingPos[i] = sittingParent.transform.FindChild("Sit"+i).gameObject;

		}
		


		// Assign Random Non-Recurring positions for People
		randomPosition = assignRandomPos (randomPosition.Length, idlePos.Length );

		// Assign Sitting Positions
		randomSitPosition = assignRandomPos (randomSitPosition.Length, sittingPos.Length);

		// Assign Everyone Idle First
		for (int i = 0; i < totalPeople; i++) {
		
			people[i].transform.position = idlePos[randomPosition[i]].transform.position;
			people[i].transform.rotation = idlePos[randomPosition[i]].transform.rotation;
			people [i].SetActive (true);
			people [i].AddComponent<HumanMovement> ();
			people [i].GetComponent<HumanMovement> ().type = 3;
			people [i].GetComponent<HumanMovement> ().point = idlePos [randomPosition [i]];
			type [i] = 3;
		}

		// Generate Walking People
		for(int i =0; i< peopleWalk ;){
		int randomValue = Random.Range(0,totalPeople); 
			if(type[randomValue] == 3) {
                // The increment comes before the lookup, so walkingParent is read from index 1 and
                // needs at least peopleWalk + 1 entries.
                i++;
				people[randomValue].GetComponent<HumanMovement>().type = 1;
				people[randomValue].GetComponent<HumanMovement>().path = walkingParent[i];
				type[randomValue] = 1;
			
			}
		}

		// Generate Sitting People
		for (int i = 0; i < peopleSitting;) {
			int randomValue = Random.Range(0,totalPeople); 
			if(type[randomValue] == 3) {
				people[randomValue].GetComponent<HumanMovement>().type = 2;
				people[randomValue].GetComponent<HumanMovement>().point = sittingPos[randomSitPosition[i]];
				type[randomValue] = 2;
                i++;
			}
		}
	}


    void loadP()
    {
        for (int i = 0; i < totalPeople; i++)
        {
            people[i].GetComponent<HumanMovement>().isloaded = true;
        }
        StartCoroutine(Loadppl());
    }

	// Update is called once per frame
	void Update () {

        if (state == 0)
        {
            state = 1;
        }

        // State 1 is the only state that accepts the load key, and only while the player's train
        // is at this station; Loadppl moves it to 3 and then 2, so a second press does nothing.
        if (state == 1 && Input.GetKeyDown(KeyCode.L) && Vector3.Distance(train.transform.position, transform.position) <= distanceTrigger)
        {
                    loadP();
				
			
		}
	
	}

    // Hide Station People and remove their movement

    IEnumerator Loadppl()
    {
        // State 3 blocks a repeated load during the five second wait.
        state = 3;

        yield return new WaitForSeconds(5f);
        peopleParent.SetActive(false);
        state = 2;

        for (int i = 0; i < totalPeople; i++)
        {
            Destroy(people[i].GetComponent<HumanMovement>());
        }

    }


	/// <summary>
	/// Returns ranLen distinct indices drawn from 1 to pos_array_len - 1; index 0 is never chosen.
	/// </summary>
	int[]  assignRandomPos(int ranLen, int pos_array_len ){

			int[] tempRandomPosition = new int [ranLen];

			for(int i=0; i< tempRandomPosition.Length; i++) 
				tempRandomPosition[i] = -10;
		
			// Redraws until a value is unused; this never ends if ranLen is larger than
			// pos_array_len - 1.
			for(int i=0; i< tempRandomPosition.Length; ){
			
				bool isUsed = false;
				int randomValue = Random.Range(1, pos_array_len); 
			
				for (int j=0;j<tempRandomPosition.Length;j++)
				{
					if (tempRandomPosition[j]==randomValue)
					{
						isUsed = true;
						break;
					}
				}
				if (isUsed==false)
				{
					tempRandomPosition[i] = randomValue;
					i++;
				}
		
			}
		
			return tempRandomPosition;

	}
}
