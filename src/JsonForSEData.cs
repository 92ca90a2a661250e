using System.Collections.Generic;

/// <summary>
/// A place's NormalData file. Field names match the JSON keys, as JsonUtility needs.
/// </summary>
[System.Serializable]
public class JsonForSEData
{
    // Entry 0 is the place's recording
    public List<BasicInfo> SEBasicInfo;
    // One entry per hour
    public List<WeatherInfo> AllWeatherInfo;
    public List<float> ECGRaw;
    public EEGInfo EEGRaw;

    [System.Serializable]
    public class BasicInfo
    {
        public string Date;
        // "HH:MM"
        public string Time;
        public string GPS;
        public float elevation;
    }

    [System.Serializable]
    public class WeatherInfo
    {
        public string summary;
        public float temperature;
        public float cloudCover;
        public float uvIndex;
        public float pressure;
        public float humidity;
        public float windSpeed;
    }

    [System.Serializable]
    public class EEGInfo
    {
        public List<float> leftEar;
        public List<float> leftForehead;
        public List<float> rightEar;
        public List<float> rightForehead;
    }
}
