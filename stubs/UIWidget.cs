// Stand-in for NGUI's UIWidget, from a UI package that no registry serves: only its size in pixels.
using UnityEngine;

/// <summary>
/// NGUI控件的替身：只有宽和高
/// </summary>
public class UIWidget : MonoBehaviour
{
    public int width;
    public int height;
}
