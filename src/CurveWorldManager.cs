/*
 * Bends a curved-world controller at random during a run. StartCurving loads angle, chance and
 * timing ranges from a config row and starts a loop that waits, picks a weighted horizontal and
 * vertical target, eases the bend toward it at a pace tied to the player's speed, and waits again.
 * The controller stays disabled until StartCurving or SetPivotPoint enables it, and the static
 * Instance gives other objects the first registered copy.
 */
using UnityEngine;
using System.Collections;
using VacuumShaders.CurvedWorld;

/// <summary>
/// A single persistent instance that randomly bends the curved world during a run; later copies
/// never register, and only switch off their own controller.
/// </summary>
public class CurveWorldManager : MonoBehaviour
{
	private enum BendType
	{
		RightLeft, UpDown
	}

    //curve movement will choose the initial delay range on config: init_time_min,init_time_max
	
	//each bending will bend to random direction in range of  min_up_angle, max_up_angle, min_down_angle, max_down_angle, min_right_angle, max_right_angle,min_left_angle, max_left_angle (these are angles)
    //each bending direction will have their own range

    //curve movement will choose the time range before the next bending : min_time_next,max_time_next

	//each bend will have a time period to move to its direction

	//once the bendings reaches to its max angles it will stop and tries to move to next direction in certain range of time
	CurvedWorld_Controller _CurvedWorldController;

    float left_chance, right_chance, straight_chance;
    float up_chance, down_chance, flat_chance,higher_flat_chance,module_change_chance;
    float init_time_min, init_time_max;
    float min_up_angle, max_up_angle, min_down_angle, max_down_angle, min_right_angle, max_right_angle, min_left_angle, max_left_angle;
    float min_time_next, max_time_next;

    /// <summary>
    /// Multiplies the bend distance to give the progress time of one bend; see Bending.
    /// </summary>
    float _CurveSpeedFactor;

    Vector3 _BendingVector = Vector3.zero;

    private static CurveWorldManager _Instance = null;

	void Awake()
	{
		_CurvedWorldController = GetComponent<CurvedWorld_Controller>();
		// Each copy keeps its own controller reference, but only the first registers as Instance
		// and survives scene loads.
		if(_Instance == null)
		{
			_Instance = this;

			DontDestroyOnLoad(gameObject);
		}
	}

	// Use this for initialization
	void Start () 
	{
		_CurvedWorldController.enabled = false;
	}

    void SetValues(int ID)
    {
        left_chance = InGameTSVManager.instance.WorldLeftChance(ID);
        right_chance = InGameTSVManager.instance.WorldRightChance(ID);
        straight_chance = InGameTSVManager.instance.WorldStraightChance(ID);
        up_chance = InGameTSVManager.instance.WorldUpChance(ID);
        down_chance = InGameTSVManager.instance.WorldDownChance(ID);
        flat_chance = InGameTSVManager.instance.WorldFlatChance(ID);

        init_time_min = InGameTSVManager.instance.WorldInitTimeRange(ID, 0);
        init_time_max = InGameTSVManager.instance.WorldInitTimeRange(ID, 1);

        min_up_angle = InGameTSVManager.instance.WorldUpAngleRange(ID, 0);
        max_up_angle = InGameTSVManager.instance.WorldUpAngleRange(ID, 1);
        min_down_angle = InGameTSVManager.instance.WorldDownAngleRange(ID, 0);
        max_down_angle = InGameTSVManager.instance.WorldDownAngleRange(ID, 1);
        min_right_angle = InGameTSVManager.instance.WorldRightAngleRange(ID, 0);
        max_right_angle = InGameTSVManager.instance.WorldRightAngleRange(ID, 1);
        min_left_angle = InGameTSVManager.instance.WorldLeftAngleRange(ID, 0);
        max_left_angle = InGameTSVManager.instance.WorldLeftAngleRange(ID, 1);

        min_time_next = InGameTSVManager.instance.WorldNextTimeRange(ID, 0);
        max_time_next = InGameTSVManager.instance.WorldNextTimeRange(ID, 1);

        _CurveSpeedFactor = InGameTSVManager.instance.BendMod(ID);
    }

	public void StartCurving()
	{

		if(_CurvedWorldController == null)
			return;

        // Outside VIP mode config row 0 is used; in VIP mode the row comes from
        // VipModeWindows.turnnsAmountLvl.
        if (Global.isVipMode == false)
            SetValues(0);
        else
            SetValues(InGameTSVManager.instance.GetIDCurvedVipMode(VipModeWindows.turnnsAmountLvl));

		_CurvedWorldController.enabled = true;

		// Stopping first means a repeated call leaves a single Curving loop running.
		StopAllCoroutines();

		StartCoroutine(Curving());
	}

	public void SetPivotPoint(Transform trans)
	{
		if(_CurvedWorldController == null)
			return;
		
		_CurvedWorldController.enabled = true;
		
		_CurvedWorldController.pivotPoint = trans;
	}

    public Vector3 CurrentBend
    {
        get { return _CurvedWorldController.GetBend(); }
    }

    public void ResetBend()
    {
        if (_CurvedWorldController == null)
            return;
        _CurvedWorldController.SetBend(Vector3.zero);
    }

	IEnumerator Curving()
	{
		yield return new WaitForSeconds(Random.Range(init_time_min, init_time_max));

        while (true)
        {
            RandomBendDirection(BendType.RightLeft, right_chance, straight_chance, left_chance);
            RandomBendDirection(BendType.UpDown, up_chance, flat_chance, down_chance);
            // The next wait starts only after Bending has finished or timed out.
            yield return StartCoroutine(Bending());
            yield return new WaitForSeconds(Random.Range(min_time_next, max_time_next));
        }
	}

	void RandomBendDirection(BendType type, params float[] values)
	{
        // Weighted pick: weights 1, 2, 1 total 4, so a random 0.6 becomes 2.4, which passes 1 and
        // falls below the running sum 3, and index 1 is chosen. If all weights are 0, nothing is
        // chosen and that axis keeps its previous target.
        float rand = UnityEngine.Random.value;
        float total = 0;
        float sum = 0;

        foreach (var val in values)
            total += val;

        rand *= total;

        // Index order follows the arguments: 0 is right or up, 1 straight or flat, 2 left or down.
        for (int i = 0; i < values.Length; i++)
        {
            sum += values[i];
            if (rand < sum)
            {
                SetBend(type, i);
                break;
            }
        }
	}

	void SetBend(BendType type, int bendDirection)
	{
        // The sign of each angle comes straight from the configured ranges; float Random.Range
        // includes both ends.
        float range = 0;
        if(type == BendType.RightLeft)
        {
            if(bendDirection == 0)
            {
                range = Random.Range(min_right_angle, max_right_angle);
            } else if(bendDirection == 1)
            {
                range = 0;
            } else if(bendDirection == 2)
            {
                range = Random.Range(min_left_angle, max_left_angle);
            } else
            {
                //illegal
            }
            // A horizontal pick changes only x and a vertical pick only y, so each call keeps the
            // other axis.
            _BendingVector.x = range;
        } else if(type == BendType.UpDown)
        {
            if (bendDirection == 0)
            {
                range = Random.Range(min_up_angle, max_up_angle);
            }
            else if (bendDirection == 1)
            {
                range = 0;
            }
            else if (bendDirection == 2)
            {
                range = Random.Range(min_down_angle, max_down_angle);
            }
            else
            {
                //illegal
            }
            _BendingVector.y = range;
        }
	}

	IEnumerator Bending()
	{
		Vector3 from = _CurvedWorldController.GetBend();
		Vector3 target = _BendingVector;
		float distance = Vector3.Distance(from, target);

		float timeOut = 20;

		float timer = 0; 
	
		// Example: distance 10 with a factor of 0.5 needs 5 units of timer, which takes 5 seconds
		// at SpeedRatio 1 and 10 seconds at 0.5.
		float timeNeeded = distance * _CurveSpeedFactor;

		// Ends when the bend is within Epsilon of the target or after 20 seconds of unpaused
		// running.
		while(Vector3.Distance(_CurvedWorldController.GetBend(), _BendingVector) > Mathf.Epsilon && timeOut > 0)
		{
			yield return null;
			// Skipped frames advance neither the blend nor the timeout.
			if(!GameController.instance.gameReady || GameController.instance.isPaused || GameController.instance.gameOver || !GameController.instance.playerObj.isMoving)
				continue;
			// Lerp clamps the fraction to 1, so once timer passes timeNeeded the bend rests on the
			// target and the loop ends.
			Vector3 currentBend = Vector3.Lerp(from, target, timer/timeNeeded);
			_CurvedWorldController.SetBend(currentBend);
			timer += Time.deltaTime * GameController.instance.playerObj.SpeedRatio;
			timeOut -= Time.deltaTime;
		}
	}
	
	public static CurveWorldManager Instance
	{
		get{ return _Instance;}
	}
}
