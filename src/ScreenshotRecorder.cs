/*
 * Renders the GameObject's own camera into a temporary render texture and reads a centred part of
 * it into a texture. It copies those pixels into an ARGB32 texture and writes that texture to
 * fileName. Awake narrows the camera's viewport from CaptureWidth, makes two child cameras with
 * white and black backgrounds, and sizes every texture once. Captures are started with
 * CaptureScreen, and realeaseShot frees the textures.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 目前这个org在调用的时候，从界面直接进行调用，但是需要把相机先设置过，否则拍摄的位置或者角度不对
/// </summary>
public class ScreenshotRecorder : MonoBehaviour
{
    /// <summary>
    /// These are in the 768-pixel-high reference layout and are used only in Awake, so later
    /// changes do not resize the textures.
    /// </summary>
    public int       CaptureWidth       = 450;
    public int       CaptureHeight      = 500;

    [HideInInspector]
    public string   fileName = "creamCake";

    private GameObject whiteCamGameObject;
    private Camera whiteCam;

    private GameObject blackCamGameObject;
    private Camera blackCam;

    private Camera mainCam;
    private int capturePixelWidth;
    private int capturePixelHeight;
    private Texture2D textureBlack;
    private Texture2D textureWhite;
    private Texture2D textureTransparentBackground;
    

	// Use this for initialization
	void Awake () 
    {
        // A Camera is needed on the same GameObject, because Awake uses it straight away.
        mainCam = this.gameObject.GetComponent<Camera>();

        var rect = mainCam.rect;
        // The width is scaled by 16:9 over the real aspect ratio: 450 gives about 0.330 at
        // 1920x1080 and about 0.440 at 1024x768.
        rect.width = 1f * CaptureWidth / 1363f * 1.7777778f / (1f * Screen.width / Screen.height);
        //              此处(450/1363) = (所要截取的图片的宽度)/比例
        mainCam.rect = rect;

        // This runs after the rect change, so CopyFrom gives both child cameras the narrowed
        // viewport.
        CreateBlackAndWhiteCameras();
        CacheAndInitialiseFields();
        Debug.Log("Screen.width:" + Screen.width + "Screen.height:" + Screen.height);

	}

    /// <summary>
    /// 照相机对目标进行截图
    /// </summary>
	public void CaptureScreen()
	{
        StartCoroutine(CaptureFrame());
	}

    /// <summary>
    /// 截图代码具体实现
    /// </summary>
    /// <returns> 协程</returns>
	private IEnumerator CaptureFrame()
	{
        // Waiting for the end of the frame lets the frame finish drawing before the camera is
        // rendered by hand.
        yield return new WaitForEndOfFrame();
        RenderCamToTexture(mainCam, textureWhite);
        CalculateOutputTexture();
        SavePng();
	}

    /// <summary>
    /// 生成截图
    /// </summary>
    /// <param name="cam">摄像机</param>
    /// <param name="tex">贴图</param>
	private void RenderCamToTexture(Camera cam, Texture2D tex)
	{
	    cam.enabled = true;
        // The temporary target covers the whole screen with a 24-bit depth buffer, and the capture
        // rectangle is cut from it later.
        RenderTexture tempRT = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
        cam.targetTexture = tempRT;
        cam.Render();
        cam.targetTexture = null;
        // ReadPixels reads from the active render texture, so it must be set before the read and
        // cleared after.
        RenderTexture.active = tempRT;
        WriteScreenImageToTexture(tex);
	    RenderTexture.active = null;
        // The camera stays disabled after a capture, so it only draws when a capture renders it by
        // hand.
        cam.enabled = false;
        RenderTexture.ReleaseTemporary(tempRT);
	}

    /// <summary>
    /// 创建白色和黑色背景的摄像机
    /// </summary>
    private void CreateBlackAndWhiteCameras()
    {
        whiteCamGameObject = new GameObject();
        whiteCamGameObject.name = "White Background Camera";
        whiteCam = whiteCamGameObject.AddComponent<Camera>();
        whiteCam.CopyFrom(mainCam);
        whiteCam.backgroundColor = Color.white;
        whiteCamGameObject.transform.SetParent(this.gameObject.transform, true);

        blackCamGameObject = new GameObject();
        blackCamGameObject.name = "Black Background Camera";
        blackCam = blackCamGameObject.AddComponent<Camera>();
        blackCam.CopyFrom(mainCam);
        blackCam.backgroundColor = Color.black;
        blackCamGameObject.transform.SetParent(this.gameObject.transform, true);
    }

    /// <summary>
    /// 写贴图
    /// </summary>
    /// <param name="tex">贴图</param>
    private void WriteScreenImageToTexture(Texture2D tex)
    {
        // The rectangle starts at x 0 and is centred vertically: at 1080 pixels high, 500 scales
        // to 703 and y becomes (1080-703)/2 = 188.
        tex.ReadPixels(new Rect(0, (Screen.height - capturePixelHeight) / 2, capturePixelWidth,capturePixelHeight), 0, 0);
        tex.Apply();
    }

    /// <summary>
    /// 释放贴图
    /// </summary>
    public void realeaseShot()
    {
        if (textureBlack != null)
            Destroy(textureBlack);

        if (textureWhite != null)
            Destroy(textureWhite);

        if (textureTransparentBackground != null)
            Destroy(textureTransparentBackground);

    }

    /// <summary>
    /// 计算输出贴图
    /// </summary>
    private void CalculateOutputTexture()
    {
        
         
        // This loop can obviously be optimised
        for (int y = 0; y < textureTransparentBackground.height; ++y)
        {
            for (int x = 0; x < textureTransparentBackground.width; ++x)
            {
                // textureWhite is RGB24, so each copied pixel has alpha 1.
                textureTransparentBackground.SetPixel(x, y, textureWhite.GetPixel(x, y));
            }
        }
    }

    /// <summary>
    /// 保存图片
    /// </summary>
    private void SavePng()
    {
        WJUtils.SaveTextureToDisk(textureTransparentBackground, fileName);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void CacheAndInitialiseFields()
	{
        // Sizes scale with screen height over 768: at 1080 the scale is 1.40625, so 450x500
        // becomes 632x703 after the cut to int.
        float scale = (Screen.height * 1.0f) / 768;
        capturePixelWidth = (int)(CaptureWidth * scale);
        capturePixelHeight =(int)( CaptureHeight * scale);
        textureBlack = new Texture2D(capturePixelWidth, capturePixelHeight, TextureFormat.RGB24, false);
        textureWhite = new Texture2D(capturePixelWidth, capturePixelHeight, TextureFormat.RGB24, false);
        textureTransparentBackground = new Texture2D(capturePixelWidth, capturePixelHeight, TextureFormat.ARGB32, false);
	}
}
