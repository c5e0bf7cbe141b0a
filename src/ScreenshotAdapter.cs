/*
 * Captures part of the screen to a PNG by driving a ScreenshotRecorder that sits on the same
 * object or is assigned. In Awake it can move itself onto a UI widget and copy that widget's size
 * into the recorder's capture size. ScreenShot raises OnBeforeShot, builds the save path, starts
 * the recorder's capture and then raises OnAfterShot one end-of-frame later. The path is either a
 * fixed name or a name with a number from a folder scan or from an event.
 */
using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// 截图适配器：设置截图范围，生成存储路径并调用截图
/// </summary>
public class ScreenshotAdapter : MonoBehaviour
{
    public delegate int EventGetSavePhotoIndex(ScreenshotAdapter sender, ScreenshotRecorder recorder);
    public delegate void EventNotifyScreenShot(ScreenshotAdapter sender, ScreenshotRecorder recorder);

    /// <summary>
    /// Chooses how GetFileSavePath picks the number added to the file name; PlayerPrefsRead has no
    /// branch there and gets the plain name.
    /// </summary>
    public enum SearchFileNumberType
    {
        ReadFile = 1,
        FromEvent = 2,
        PlayerPrefsRead = 3,
    }

    [Header("存储文件的名字是否按照已经有的文件Index顺序递增")]
    [Header("可能会影响效率,会按顺序搜索文件夹里面的文件的index")]
    public bool m_makeNameByFileIndex;

    [Header("摄像机组件,没有的话会查找自身是否带有")]
    public ScreenshotRecorder m_recorder;

    [Header("摄像机组件的范围控制组件，截图的范围就是这个Widget的范围")]
    public UIWidget m_shotWidget;

    [Header("存储文件的相对路径,和文件名字")]
    public string m_folderPath = string.Empty;
    public string m_fileName = string.Empty;

    public SearchFileNumberType m_searchFileNumberType = SearchFileNumberType.ReadFile;

    public event EventNotifyScreenShot OnBeforeShot;
    public event EventNotifyScreenShot OnAfterShot;
    public event EventGetSavePhotoIndex OnGetSavePhotoIndex;

    void Awake()
    {
        if (!m_recorder)
            m_recorder = this.gameObject.GetComponent<ScreenshotRecorder>();

        // The recorder reads CaptureWidth and CaptureHeight in its own Awake, so the values set
        // here only size its textures if they are set before that runs.
        if (m_shotWidget)
        {
            this.gameObject.transform.position = m_shotWidget.transform.position;
            if (m_recorder)
            {
                // The widget size is cut to whole numbers, so 120.7 becomes 120.
                Vector3 size = GameUtils.GetWidgetSize2D(m_shotWidget.gameObject, true);
                m_recorder.CaptureWidth = (int)size.x;
                m_recorder.CaptureHeight = (int)size.y;
            }
        }
    }

    void OnDestroy()
    {
        if (m_recorder)
            m_recorder.realeaseShot();
    }

    /// <summary>
    /// 获取图片的存储路径
    /// </summary>
    /// <returns>存储路径</returns>
    public string GetFileSavePath()
    {
        string name = m_fileName;
        // This checks for ".png" anywhere in the name, not only at the end.
        if (!name.Contains(".png"))
            name += ".png";

        string folder = WJUtils.GetWritableFolderPath(m_folderPath);
        if (!m_makeNameByFileIndex)
            return folder + "/" + name;

        // Numbering starts at 1, so the first free name for "cake" is "cake1.png", then
        // "cake2.png", and so on.
        int index = 1;
        if (m_searchFileNumberType == SearchFileNumberType.ReadFile)
        {
            // The loop only ends when it finds a path with no file, so its cost grows with the
            // number of files already saved.
            while (true)
            {
                string indexName = m_fileName + index.ToString();
                if (!indexName.Contains(".png"))
                    indexName += ".png";

                string path = folder + "/" + indexName;
                if (!File.Exists(path))
                    return path;

                index++;
            }
        }

        if (m_searchFileNumberType == SearchFileNumberType.FromEvent)
        {
            // With no handler the plain name is returned, and an earlier file of that name may be
            // overwritten.
            if (OnGetSavePhotoIndex == null)
                return folder + "/" + name;

            index = OnGetSavePhotoIndex(this, m_recorder);
            string eventName = m_fileName + index.ToString();
            if (!eventName.Contains(".png"))
                eventName += ".png";

            return folder + "/" + eventName;
        }

        return folder + "/" + name;
    }

    /// <summary>
    /// 截图
    /// </summary>
    public void ScreenShot()
    {
        if (!m_recorder)
            return;

        // The handler runs before the path is built, so it can still change m_fileName or
        // m_folderPath.
        if (OnBeforeShot != null)
            OnBeforeShot(this, m_recorder);

        m_recorder.fileName = GetFileSavePath();
        m_recorder.CaptureScreen();
        StartCoroutine(IEScreenShotClose());
    }

    /// <summary>
    /// 截图结束后通知
    /// </summary>
    /// <returns>协程</returns>
    public IEnumerator IEScreenShotClose()
    {
        // This waits for the same end-of-frame point that the recorder's capture coroutine waits
        // for.
        yield return new WaitForEndOfFrame();
        if (OnAfterShot != null)
            OnAfterShot(this, m_recorder);
    }
}
