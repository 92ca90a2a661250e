using System.Collections.Generic;
using UnityEngine;

public class LineGraphManager : MonoBehaviour
{
    // Variables
    public List<float> tempList;

    // References
    private LineRenderer m_LineRenderer;

    // Functions
    private void Awake()
    {
        m_LineRenderer = GetComponent<LineRenderer>();
    }

    /// <summary>
    /// Draws tempList as it is now, one point per value: x the index, y the value, in the graph's
    /// own space.
    /// </summary>
    public void SetupLineGraph()
    {
        m_LineRenderer.positionCount = tempList.Count;
        for (int i = 0; i < tempList.Count; i++)
        {
            m_LineRenderer.SetPosition(i, new Vector3(i, tempList[i], 0));
        }
    }
}
