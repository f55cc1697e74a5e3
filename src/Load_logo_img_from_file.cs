using UnityEngine;
using System.IO;

public class Load_logo_img_from_file : MonoBehaviour
{ 
    void Start()
    {
        #if UNITY_ANDROID && !UNITY_EDITOR
        string path = "sdcard/GP_Logo";
        #else 
        string path = "C:/GP_Logo";
        #endif
        try 
        {
            string[] fileArray = Directory.GetFiles(path);
            string pngPath = null;

            UnityEngine.Debug.Log("[load logo Image] files" + fileArray);

            foreach (string fileName in fileArray)
            {
                
                string lowerCase = fileName.ToLower();
                if (lowerCase.Contains("logo"))
                {
                    if (fileName.EndsWith(".png") || fileName.EndsWith(".jpg"))
                    {
                        pngPath = fileName;
                        break;
                    }
                }
            }

            UnityEngine.Debug.Log("[load logo Image] file path" + pngPath);

            if (pngPath == null) return;

            byte[] fileData = File.ReadAllBytes(pngPath);

            var tex = new Texture2D(2, 2);

            tex.LoadImage(fileData);

            Show_Logo_img.logo_img = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
          
        }
        catch { }



    }
}
