using System.Collections.Generic;

/// <summary>
/// A place's TidmarshData file: the soil readings. Field names match the JSON keys.
/// </summary>
[System.Serializable]
public class JsonForTDData
{
    // One entry per hour
    public List<SoilInfo> DataForDay;

    [System.Serializable]
    public class SoilInfo
    {
        public float soilMoisture;
        public float soilTemperature;
    }
}
