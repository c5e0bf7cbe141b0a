/*
 * Reads a UIWidget's width and height into a Vector3 with z at 0, optionally scaling each side by
 * the widget's local scale on that axis.
 */
using UnityEngine;

/// <summary>
/// 游戏通用工具
/// </summary>
public static class GameUtils
{
    /// <summary>
    /// 获取物体上UIWidget的宽和高
    /// </summary>
    /// <param name="obj">带有UIWidget的物体</param>
    /// <param name="withScale">是否乘以Widget的localScale</param>
    /// <returns>x为宽，y为高，z为0</returns>
    public static Vector3 GetWidgetSize2D(GameObject obj, bool withScale)
    {
        UIWidget widget = obj.GetComponent<UIWidget>();
        Vector3 size = new Vector3(widget.width, widget.height, 0);
        if (withScale)
        {
            // A 300 x 200 widget with localScale (2, 1, 1) gives (600, 200, 0).
            size.x *= widget.transform.localScale.x;
            size.y *= widget.transform.localScale.y;
        }
        return size;
    }
}
