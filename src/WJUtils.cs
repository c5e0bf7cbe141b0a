using UnityEngine;
using System.IO;

/// <summary>
/// 文件存储工具
/// </summary>
public static class WJUtils
{
    /// <summary>
    /// 获取可写文件夹下的相对路径，没有的话会创建
    /// </summary>
    /// <param name="relativePath">相对路径</param>
    /// <returns>文件夹路径，结尾没有斜杠</returns>
    public static string GetWritableFolderPath(string relativePath)
    {
        string folder = Path.Combine(Application.persistentDataPath, relativePath).TrimEnd('/', '\\');
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>
    /// 把贴图存成PNG，只有名字的话存在可写文件夹下
    /// </summary>
    /// <param name="tex">贴图</param>
    /// <param name="path">存储路径</param>
    public static void SaveTextureToDisk(Texture2D tex, string path)
    {
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, path), tex.EncodeToPNG());
    }
}
