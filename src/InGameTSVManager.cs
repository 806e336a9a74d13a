using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Tuning tables read from tab-separated text: a header row of column names, then one row an id.
/// cameraTable holds the chase camera's moves per car id, worldTable the curved world's bending
/// per config id.
/// </summary>
public class InGameTSVManager : MonoBehaviour {
    public static InGameTSVManager instance;

    public TextAsset cameraTable;
    public TextAsset worldTable;

    /// <summary>
    /// The rubber-banding stages from the remote config, e.g. "0;0.5;1" gives {0, 0.5, 1}.
    /// </summary>
    public float[] rubberBandingStages;

    private Dictionary<int, Dictionary<string, float>> cameraRows;
    private Dictionary<int, Dictionary<string, float>> worldRows;

    void Awake () {
        instance = this;
        cameraRows = ReadTable(cameraTable);
        worldRows = ReadTable(worldTable);
    }

    static Dictionary<int, Dictionary<string, float>> ReadTable(TextAsset table)
    {
        var rows = new Dictionary<int, Dictionary<string, float>>();
        string[] lines = table.text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        string[] header = lines[0].Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cells = lines[i].Split('\t');
            var row = new Dictionary<string, float>();
            for (int c = 0; c < header.Length; c++)
                row[header[c]] = float.Parse(cells[c], CultureInfo.InvariantCulture);
            rows[(int)row["id"]] = row;
        }
        return rows;
    }

    public float CameraMaxAngle(int carID) { return cameraRows[carID]["max_angle"]; }
    public float CameraTurnMove(int carID) { return cameraRows[carID]["turn_move"]; }
    public float CameraAccelerationMove(int carID) { return cameraRows[carID]["acceleration_move"]; }
    public float CameraBrakingMove(int carID) { return cameraRows[carID]["braking_move"]; }

    public float WorldLeftChance(int ID) { return worldRows[ID]["left_chance"]; }
    public float WorldRightChance(int ID) { return worldRows[ID]["right_chance"]; }
    public float WorldStraightChance(int ID) { return worldRows[ID]["straight_chance"]; }
    public float WorldUpChance(int ID) { return worldRows[ID]["up_chance"]; }
    public float WorldDownChance(int ID) { return worldRows[ID]["down_chance"]; }
    public float WorldFlatChance(int ID) { return worldRows[ID]["flat_chance"]; }

    // Each range reads its min column at index 0 and its max column at index 1.
    public float WorldInitTimeRange(int ID, int index) { return Range(ID, index, "init_time"); }
    public float WorldUpAngleRange(int ID, int index) { return Range(ID, index, "up_angle"); }
    public float WorldDownAngleRange(int ID, int index) { return Range(ID, index, "down_angle"); }
    public float WorldRightAngleRange(int ID, int index) { return Range(ID, index, "right_angle"); }
    public float WorldLeftAngleRange(int ID, int index) { return Range(ID, index, "left_angle"); }
    public float WorldNextTimeRange(int ID, int index) { return Range(ID, index, "time_next"); }

    float Range(int ID, int index, string name)
    {
        return worldRows[ID][(index == 0 ? "min_" : "max_") + name];
    }

    public float BendMod(int ID) { return worldRows[ID]["bend_mod"]; }

    /// <summary>
    /// The world row made for a VIP turns level; row 0 when no row names that level.
    /// </summary>
    public int GetIDCurvedVipMode(int turnsLvl)
    {
        foreach (var row in worldRows)
        {
            if ((int)row.Value["vip_turns_lvl"] == turnsLvl)
                return row.Key;
        }
        return 0;
    }

    public void LoadRubberBandingDataFirebase(string stages)
    {
        string[] parts = stages.Split(';');
        float[] values = new float[parts.Length];
        for (int i = 0; i < parts.Length; i++)
            values[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
        rubberBandingStages = values;
    }
}
