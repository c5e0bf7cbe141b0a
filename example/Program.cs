// The engine's part: builds the scene, wakes the camera and presses the shot button twice.
// Arguments, all optional: folder, file name, screen width, screen height.
using System;
using BigGustave;
using UnityEngine;

Screen.width = args.Length > 2 ? int.Parse(args[2]) : 1024;
Screen.height = args.Length > 3 ? int.Parse(args[3]) : 768;

GameObject frame = new GameObject();
UIWidget widget = frame.AddComponent<UIWidget>();
widget.width = 400;
widget.height = 300;
frame.transform.position = new Vector3(120, -40, 0);

GameObject camera = new GameObject();
camera.AddComponent<Camera>().backgroundColor = new Color(1, 0.8f, 0.6f, 1);
ScreenshotAdapter adapter = camera.AddComponent<ScreenshotAdapter>();
camera.AddComponent<ScreenshotRecorder>();
adapter.m_shotWidget = widget;
adapter.m_folderPath = args.Length > 0 ? args[0] : "photos";
adapter.m_fileName = args.Length > 1 ? args[1] : "cake";
adapter.m_makeNameByFileIndex = true;
adapter.m_searchFileNumberType = ScreenshotAdapter.SearchFileNumberType.ReadFile;
camera.SendMessage("Awake");

adapter.OnAfterShot += (sender, recorder) =>
{
    Png png = Png.Open(recorder.fileName);
    Console.WriteLine("Saved " + recorder.fileName + " (" + png.Width + " x " + png.Height + ")");
};
adapter.ScreenShot();
adapter.ScreenShot();
camera.SendMessage("OnDestroy");
