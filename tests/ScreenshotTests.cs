using System.IO;
using BigGustave;
using UnityEngine;
using Xunit;

// The stand-in's statics (screen size, writable folder) are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScreenshotTests
{
    private readonly string m_folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    /// <summary>
    /// Screen is reset because RecorderSavesCentredBandInBackgroundColour changes it, and these
    /// statics outlive each test.
    /// </summary>
    public ScreenshotTests()
    {
        Application.persistentDataPath = m_folder;
        Screen.width = 1024;
        Screen.height = 768;
    }

    /// <summary>
    /// 相机、适配器、截图器依次加到一个物体上，还没有唤醒
    /// </summary>
    private static ScreenshotAdapter MakeShooter(string fileName)
    {
        GameObject camera = new GameObject();
        camera.AddComponent<Camera>();
        ScreenshotAdapter adapter = camera.AddComponent<ScreenshotAdapter>();
        // The recorder comes after the adapter, so SendMessage("Awake") wakes the adapter first,
        // matching the example's setup.
        camera.AddComponent<ScreenshotRecorder>();
        adapter.m_fileName = fileName;
        return adapter;
    }

    [Fact]
    public void RecorderSavesCentredBandInBackgroundColour()
    {
        Screen.width = 1920;
        Screen.height = 1080;
        GameObject camera = new GameObject();
        camera.AddComponent<Camera>().backgroundColor = new Color(0.2f, 0.4f, 0.6f, 1);
        ScreenshotRecorder recorder = camera.AddComponent<ScreenshotRecorder>();
        camera.SendMessage("Awake");

        recorder.CaptureScreen();

        Png png = Png.Open(Path.Combine(m_folder, recorder.fileName));
        Assert.Equal(632, png.Width);
        Assert.Equal(703, png.Height);
        for (int y = 0; y < png.Height; ++y)
        {
            for (int x = 0; x < png.Width; ++x)
            {
                // ToByte rounds 0.2, 0.4 and 0.6 times 255 to 51, 102 and 153, and alpha 1 to 255,
                // so every pixel must be the camera's background colour.
                Assert.Equal(new Pixel(51, 102, 153, 255, false), png.GetPixel(x, y));
            }
        }
    }

    [Fact]
    public void AdapterFitsShotToWidgetFrame()
    {
        GameObject frame = new GameObject();
        UIWidget widget = frame.AddComponent<UIWidget>();
        widget.width = 300;
        widget.height = 200;
        frame.transform.localScale = new Vector3(2, 1, 1);
        frame.transform.position = new Vector3(3, -4, 0);
        ScreenshotAdapter adapter = MakeShooter("frame");
        adapter.m_shotWidget = widget;
        adapter.gameObject.SendMessage("Awake");

        adapter.ScreenShot();

        // The shooter's camera object is expected to move to the widget's position.
        Assert.Equal(frame.transform.position, adapter.transform.position);
        Png png = Png.Open(Path.Combine(m_folder, "frame.png"));
        // Width 300 times localScale.x 2 gives 600; the height stays 200 because localScale.y is
        // 1.
        Assert.Equal(600, png.Width);
        Assert.Equal(200, png.Height);
    }

    [Fact]
    public void SavePathAddsExtensionAndNumbersByItsSource()
    {
        ScreenshotAdapter adapter = MakeShooter("cake");
        adapter.m_folderPath = "photos";
        string folder = Path.Combine(m_folder, "photos");
        Assert.Equal(folder + "/cake.png", adapter.GetFileSavePath());
        adapter.m_fileName = "cake.png";
        Assert.Equal(folder + "/cake.png", adapter.GetFileSavePath());

        adapter.m_fileName = "cake";
        adapter.m_makeNameByFileIndex = true;
        // With cake1 and cake3 present, the expected name is cake2, the first free number rather
        // than one past the highest.
        File.WriteAllBytes(folder + "/cake1.png", new byte[0]);
        File.WriteAllBytes(folder + "/cake3.png", new byte[0]);
        Assert.Equal(folder + "/cake2.png", adapter.GetFileSavePath());

        adapter.m_searchFileNumberType = ScreenshotAdapter.SearchFileNumberType.FromEvent;
        // With no handler on OnGetSavePhotoIndex the name gets no number; once a handler returns
        // 7, it becomes cake7.
        Assert.Equal(folder + "/cake.png", adapter.GetFileSavePath());
        adapter.OnGetSavePhotoIndex += (sender, recorder) => 7;
        Assert.Equal(folder + "/cake7.png", adapter.GetFileSavePath());

        adapter.m_searchFileNumberType = ScreenshotAdapter.SearchFileNumberType.PlayerPrefsRead;
        Assert.Equal(folder + "/cake.png", adapter.GetFileSavePath());
    }

    [Fact]
    public void ShotTellsListenersBeforeAndAfterSaving()
    {
        ScreenshotAdapter adapter = MakeShooter("cake");
        adapter.gameObject.SendMessage("Awake");
        bool savedWhenTold = false;
        // Renaming in OnBeforeShot must change the file that is saved, and OnAfterShot must find
        // that file already written.
        adapter.OnBeforeShot += (sender, recorder) => sender.m_fileName = "renamed";
        adapter.OnAfterShot += (sender, recorder) => savedWhenTold = File.Exists(recorder.fileName);

        adapter.ScreenShot();

        Assert.True(savedWhenTold);
        Assert.Equal(new[] { Path.Combine(m_folder, "renamed.png") }, Directory.GetFiles(m_folder));

        GameObject camera = new GameObject();
        // An adapter on an object with no Camera or ScreenshotRecorder is expected to raise
        // neither event and to write no file.
        ScreenshotAdapter lone = camera.AddComponent<ScreenshotAdapter>();
        camera.SendMessage("Awake");
        bool told = false;
        lone.OnBeforeShot += (sender, recorder) => told = true;
        lone.OnAfterShot += (sender, recorder) => told = true;

        lone.ScreenShot();

        Assert.False(told);
        Assert.Single(Directory.GetFiles(m_folder));
    }
}
