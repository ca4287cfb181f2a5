// Stand-in for Energy Bar Toolkit (EnergyBar, FilledRendererUGUI) and its MadPanel: they hold
// the values the scripts set; nothing is drawn.
using UnityEngine;

namespace EnergyBarToolkit
{
    public class EnergyBar : MonoBehaviour
    {
        public int valueMin, valueMax = 100, valueCurrent = 100;

        public void SetValueMin(int value) { valueMin = value; }
        public void SetValueMax(int value) { valueMax = value; }
        public void SetValueCurrent(int value) { valueCurrent = Mathf.Clamp(value, valueMin, valueMax); }
    }

    public class FilledRendererUGUI : MonoBehaviour
    {
        public Color spriteBarColor = Color.green;
    }
}

public class MadPanel : MonoBehaviour
{
}
