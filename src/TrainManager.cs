/*
 * Builds a train at a station on that station's spline and can later turn it around in place.
 * indianTrainGeneratingOnpoint creates an engine point and a chain of compartment points, links
 * each point to the next through connected_items[1], and places each one a vehicle length behind
 * the one before it. Each visible coach's PhysicalPosition holds its front and rear points.
 * FindlastItem walks that chain and fills the shared position and value_difference lists, which
 * SwappingTrainOnepoint clears first and then uses to reverse the train; AddCrashCollider gives
 * two objects matching trigger colliders.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class TrainManager : MonoBehaviour
{
    public static TrackSet trackSet = null;
    public static LevelItem lvl_item;
    public static TrackItem selectStation;
    /// <summary>
    /// Filled by FindlastItem: entry i is the absolute InitialDistance gap between position[i] and
    /// the item just ahead of it, so both lists have the same count.
    /// </summary>
    public List<float> value_difference = new List<float>();
    public List<GameObject> coachlength = new List<GameObject>();
    public List<TrackItem> position = new List<TrackItem>();
    /// <summary>
    /// Five freight-load colours, filled in Start; indianTrainGeneratingOnpoint reads them, so
    /// Start must have run before it.
    /// </summary>
    public UnityEngine.Color32[] colour = new Color32[5];
    public static int select_colour;

    private void Start()
    {
        colour[0] = new Color32(255, 206, 0, 255);
        colour[1] = new Color32(99, 126, 206, 255);
        colour[2] = new Color32(1,161,62, 255);
        colour[3] = new Color32(152, 152, 152, 255);
        colour[4] = new Color32(206, 173, 122, 255);
    }
    private void Update()
    {

    }
    /// <summary>
    /// Recursively follows connected_items[1] from t to the end of the chain and returns the last
    /// item. It only appends to value_difference and position, so the caller must clear them first.
    /// It returns null for any item that is neither a Train nor a Compartment.
    /// </summary>
    public TrackItem FindlastItem(TrackItem t)
    {
        float difference = 0;
        if (t.trackItemType == TrackItemType.Train)
        {


            if (t.GetComponent<TrainController>().connected_items[1] != null)
            {
                // The gap is taken from InitialDistance, the spacing set at generation, not from
                // the current Distance.
                difference = t.GetComponent<SplineWalkerDistance>().InitialDistance - t.GetComponent<TrainController>().connected_items[1].GetComponent<SplineWalkerDistance>().InitialDistance;
                value_difference.Add(Mathf.Abs(difference));
                t = t.GetComponent<TrainController>().connected_items[1];
                return FindlastItem(t);
            }
            else
            {
                return t;
            }


        }
        else if (t.trackItemType == TrackItemType.Compartment)
        {

            if (t.GetComponent<CompartmentController>().connected_items[1] != null)
            {
                difference = t.GetComponent<SplineWalkerDistance>().InitialDistance - t.GetComponent<CompartmentController>().connected_items[1].GetComponent<SplineWalkerDistance>().InitialDistance;
                // The point is added before recursing, so position runs from front to back. The
                // engine point itself is never added.
                position.Add(t);
                value_difference.Add(Mathf.Abs(difference));
                t = t.GetComponent<CompartmentController>().connected_items[1];
                return FindlastItem(t);
            }
            else
            {
                position.Add(t);
                return t;
            }


        }
        else
            return null;
    }
    /// <summary>
    /// Reverses a train without moving its length. The engine point jumps to the last point's
    /// current Distance and its direction flips. Each compartment point is then laid out from there
    /// using the recorded gaps. Example: engine at 100, points at 88 and 68, moving forward;
    /// afterwards the engine is at 68 going backward, with the points at 80 and 100.
    /// </summary>
    public void SwappingTrainOnepoint(TrackItem t)
    {
        position.Clear();
        value_difference.Clear();
        TrackItem starting = t;
        t.GetComponent<TrainController>().FlushNextTrackItems();
        TrackItem ending = FindlastItem(t);
        Direction direction;

        float actual_distance = ending.GetComponent<SplineWalkerDistance>().Distance;

        direction = starting.GetComponent<TrainController>().direction;
        // If the direction is neither forward nor backward, sign stays 0 and every compartment
        // point is put at actual_distance.
        int sign = 0;

        if (direction == Direction.forward)
        {
            starting.GetComponent<TrainController>().direction = Direction.backward;
            sign = -1;
        }
        else if (direction == Direction.backward)
        {

            starting.GetComponent<TrainController>().direction = Direction.forward;
            sign = 1;
        }


        // track_position is kept equal to the walker distance so the track manager sees the new
        // place.
        starting.GetComponent<SplineWalkerDistance>().Distance = actual_distance;
        starting.track_position = actual_distance;

        // Removing and adding again re-registers the item with its changed track_position and
        // direction.
        GameController.trackManager.removeTrackItem(starting);
        GameController.trackManager.AddTrackItem(starting);
        for (int i = 0; i < position.Count; i++)
        {
            if (i == 0)
            {
                position[i].GetComponent<CompartmentController>().direction = starting.GetComponent<TrainController>().direction;
                // The first point is placed relative to the engine's new distance, and later ones
                // relative to the point before them. Subtracting gap times sign extends the train
                // behind the new front.
                position[i].GetComponent<SplineWalkerDistance>().Distance = actual_distance - value_difference[i] * sign;
                position[i].GetComponent<CompartmentController>().current_position = actual_distance - value_difference[i] * sign;
                position[i].track_position = position[i].GetComponent<CompartmentController>().current_position;
            }
            else
                if (i < position.Count)
                {
                    position[i].GetComponent<CompartmentController>().direction = starting.GetComponent<TrainController>().direction;
                    position[i].GetComponent<SplineWalkerDistance>().Distance = position[i - 1].GetComponent<SplineWalkerDistance>().Distance - value_difference[i] * sign;
                    position[i].track_position = position[i].GetComponent<SplineWalkerDistance>().Distance;
                }

            GameController.trackManager.removeTrackItem(position[i]);
            GameController.trackManager.AddTrackItem(position[i]);
        }
    }

    /// <summary>
    /// Gives both objects a 2-unit trigger box and a 100-mass Rigidbody with gravity off and all
    /// motion frozen. The Rigidbody lets trigger events fire without physics moving the objects.
    /// </summary>
    public void AddCrashCollider(GameObject player, GameObject total_car)
    {
        player.AddComponent<BoxCollider>();
        player.AddComponent<Rigidbody>();
        player.GetComponent<Rigidbody>().mass = 100;
        player.GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        player.GetComponent<BoxCollider>().isTrigger = true;
        player.GetComponent<Rigidbody>().useGravity = false;
        player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;


        total_car.AddComponent<BoxCollider>();
        total_car.AddComponent<Rigidbody>();
        total_car.GetComponent<Rigidbody>().mass = 100;
        total_car.GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        total_car.GetComponent<BoxCollider>().isTrigger = true;
        total_car.GetComponent<Rigidbody>().useGravity = false;
        total_car.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
    }

    /// <summary>
    /// Returns the engine point, which carries the TrainController. Every spline point gets the
    /// station's spline and direction. The coach templates under coachModel_parent are copied and
    /// then destroyed, and last_compart is left pointing at the rear coach.
    /// </summary>
    public GameObject indianTrainGeneratingOnpoint(TrackItem tempstation, int no_of_compartments, GameObject train_parents, GameObject engine_model, GameObject coachModel_parent,GameObject engine_power)
    {
        Debug.Log("one point generate called");
        GameObject cabin_light;
        GameObject head_light, outview_light, ultra_light;
        Vector3 headpos, outviewpos;
        float initial = 0;
        GameObject engines;
        GameObject[] compartment = new GameObject[no_of_compartments];
        float sign = 0;
        GameObject[] compartmentpoints = new GameObject[no_of_compartments];
        int[] percentage = null;
        int[] value = null;
        int count_comp = 0;
        coachlength.Clear();
       

        Direction dir;
        CurvySpline spline = tempstation.GetComponent<SplineAlign>().Spline;
        dir = tempstation.GetComponent<PlatformController>().direction;
        int totalcompartment = 1;
        initial = tempstation.GetComponent<SplineAlign>().Distance;
        percentage = new int[coachModel_parent.GetComponent<CoachData>().percentage.Length];
        value = new int[coachModel_parent.GetComponent<CoachData>().percentage.Length];

        // The train starts 2 units past the station's spline distance, in the direction it faces.
        if (dir == Direction.forward)
        {
            sign = 1;
            initial += 2;
        }
        else if (dir == Direction.backward)
        {
            sign = -1;
            initial -= 2;
        }

        cabin_light = engine_model.transform.FindChild("cabinlight").gameObject;
        head_light = engine_model.transform.FindChild("headlight").gameObject;
        outview_light = engine_model.transform.FindChild("outviewlight").gameObject;
        ultra_light = engine_model.transform.FindChild("UltralightBeam").gameObject;
        outviewpos = outview_light.transform.localPosition;
        headpos = head_light.transform.localPosition;
        head_light.transform.localPosition = headpos;
        cabin_light.SetActive(false);

        // The head and ultra lights stay on only when the game time value is 4; the cabin light is
        // always off.
        if (Game.gameData.time != 4)
        {
            ultra_light.SetActive(false);
            head_light.SetActive(false);
        }

        // Wheel points sit at 10% and 90% of the model length, and the offset equals the front
        // wheel point.
        engine_model.GetComponent<TrainLength>().wheel_pos1 = engine_model.GetComponent<TrainLength>().length * 0.1f;
        engine_model.GetComponent<TrainLength>().wheel_pos2 = engine_model.GetComponent<TrainLength>().length * 0.9f;
        engine_model.GetComponent<TrainLength>().offset = engine_model.GetComponent<TrainLength>().wheel_pos1;
        engine_model.AddComponent<PhysicalPosition>();
        engine_model.transform.parent = train_parents.transform;

        // Models load from Resources, so these prefab paths must exist there.
        engines = (GameObject)Instantiate(Resources.Load("Engine and Compartments/EnginePoint"));
        engine_power.transform.parent = engines.transform;

      

        GameObject point1 = (GameObject)Instantiate(Resources.Load("Engine and Compartments/CompartmentPoint"));
        engines.GetComponent<TrainController>().direction = dir;
        point1.GetComponent<CompartmentController>().direction = dir;
        point1.transform.parent = train_parents.transform;

      

        engines.GetComponent<SplineWalkerDistance>().Spline = spline;
        point1.GetComponent<SplineWalkerDistance>().Spline = spline;

        engine_model.GetComponent<PhysicalPosition>().reference[0] = engines;
        engine_model.GetComponent<PhysicalPosition>().reference[1] = point1;

        // Linking the engine point to point1 starts the chain that FindlastItem later walks.
        engine_model.GetComponent<PhysicalPosition>().reference[0].GetComponent<TrainController>().connected_items[1] = engine_model.GetComponent<PhysicalPosition>().reference[1].GetComponent<TrackItem>();

        engine_model.GetComponent<PhysicalPosition>().reference[0].GetComponent<SplineWalkerDistance>().InitialDistance = initial;
        // Example: station distance 50, forward, engine length 12: the engine point is at 52 and
        // point1 at 40.
        engine_model.GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance = initial - engine_model.GetComponent<TrainLength>().length * sign;

        int max=0,index=0,others_count=0;
        // percentage must have at least as many entries as coachModel_parent has children. Integer
        // division truncates each share, and the first largest percentage wins ties.
        for(int i=0; i<coachModel_parent.transform.GetChildCount(); i++)
        {
            percentage[i] = coachModel_parent.GetComponent<CoachData>().percentage[i];
            value[i] = no_of_compartments * percentage[i] / 100;
            if(percentage[i]>max)
            {
                    max = percentage[i];
                    index = i;
            }
        }
        for (int i = 0; i < coachModel_parent.transform.GetChildCount(); i++)
        {
            if(i!=index)
            {
                if(value[i] == 0)
                {
                    value[i] = 1;
                }
                others_count += value[i];
                    
            }
        }
        // The largest share takes the rest. Example: 10 coaches at 95/3/2 give 9/0/0; the zeros
        // become 1 each, so the largest gets 10 - 2 = 8.
        value[index] = no_of_compartments - others_count;
        for (int i=0; i<coachModel_parent.transform.GetChildCount(); i++)
        {
            for(int j=0; j<value[i ]; j++)
            {
                coachlength.Add(coachModel_parent.transform.GetChild(i).gameObject);
            }
            // A type left at zero still gets one coach, so coachlength can be longer than
            // no_of_compartments; the compartment arrays are sized to coachlength below.
            if(value[i]==0)
            {
                coachlength.Add(coachModel_parent.transform.GetChild(i).gameObject);
            }

        }
        count_comp =coachlength.Count;
        compartment = new GameObject[count_comp];
        compartmentpoints = new GameObject[count_comp];
        
        for (int i = 0; i < coachlength.Count; i++)
        {
            // Random.Range with int bounds excludes the upper bound, so every colour index from 0
            // to 4 can be drawn.
            select_colour = Random.Range(0, colour.Length);
            compartment[i] = Instantiate(coachlength[i]);
            // Instantiate appends "(Clone)" to the name, so only copies of that one template get
            // the coloured load.
            if(compartment[i].name == "FlatBedFrieght(Clone)")
            {
                compartment[i].transform.FindChild("lugg").GetComponent<MeshRenderer>().materials[0].color = colour[select_colour]; //different colour for different train engine modelS
                Debug.Log("colour" + colour[select_colour]);
            }
            compartment[i].transform.parent = train_parents.transform;

            compartment[i].GetComponent<TrainLength>().wheel_pos1 = compartment[i].GetComponent<TrainLength>().length * 0.1f;
            compartment[i].GetComponent<TrainLength>().wheel_pos2 = compartment[i].GetComponent<TrainLength>().length * 0.9f;
            compartment[i].GetComponent<TrainLength>().offset = compartment[i].GetComponent<TrainLength>().wheel_pos1;


            compartmentpoints[i] = (GameObject)Instantiate(Resources.Load("Engine and Compartments/CompartmentPoint"));

            compartmentpoints[i].GetComponent<CompartmentController>().direction = dir;
            compartmentpoints[i].transform.parent = train_parents.transform;
            compartmentpoints[i].GetComponent<SplineWalkerDistance>().Spline = spline;

            compartmentpoints[i].name = "compartment" + totalcompartment;
            totalcompartment++;

            compartment[i].AddComponent<PhysicalPosition>();

            // Consecutive coaches share a joint: each coach's front point is the previous coach's
            // rear point, and the first coach hangs from the engine's point1.
            if (i == 0)
            {
                compartment[i].GetComponent<PhysicalPosition>().reference[0] = point1;
                compartment[i].GetComponent<PhysicalPosition>().reference[1] = compartmentpoints[i];

                compartment[i].GetComponent<PhysicalPosition>().reference[0].GetComponent<CompartmentController>().connected_items[1] = compartment[i].GetComponent<PhysicalPosition>().reference[1].GetComponent<TrackItem>();

                // Each rear point is one coach length behind its front point, against the
                // direction of travel. For example, a 20-length coach behind point1 at 40, moving
                // forward, puts its rear point at 20.
                compartment[i].GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance = compartment[i].GetComponent<PhysicalPosition>().reference[0].GetComponent<SplineWalkerDistance>().InitialDistance - compartment[i].GetComponent<TrainLength>().length * sign;

            }
            else if (i < compartment.Length)
            {
                compartment[i].GetComponent<PhysicalPosition>().reference[0] = compartment[i - 1].GetComponent<PhysicalPosition>().reference[1];
                compartment[i].GetComponent<PhysicalPosition>().reference[1] = compartmentpoints[i];

                compartment[i].GetComponent<PhysicalPosition>().reference[0].GetComponent<CompartmentController>().connected_items[1] = compartment[i].GetComponent<PhysicalPosition>().reference[1].GetComponent<TrackItem>();

                compartment[i].GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance = compartment[i].GetComponent<PhysicalPosition>().reference[0].GetComponent<SplineWalkerDistance>().InitialDistance - compartment[i].GetComponent<TrainLength>().length * sign;

            }

        }
        last_compart = compartment[compartment.Length - 1];
        Debug.Log("lastcomp" + last_compart);
        // The templates have already been copied, so only the originals are removed.
        Destroy(coachModel_parent);
        return engines;
    }
    public static GameObject last_compart;
}
