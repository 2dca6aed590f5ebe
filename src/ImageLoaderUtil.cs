/*
 * Maps avatar URLs to sprites from an inspector list, through a static instance that Init sets.
 * SetImageByURL assigns the matching sprite. When no URL matches, it uses entry 0's sprite and
 * returns "?". Random picks skip entry 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageLoaderUtil : MonoBehaviour
{
    public SpriteByURL[] Avatars;
    private List<SpriteByURL> LoadedImages;
    private static ImageLoaderUtil Instance;

    [System.Serializable]
    public class SpriteByURL
    {
        public string ImageURL;
        public Sprite SpriteRef;
    }

    public void Init()
    {
        Instance = this;
        LoadedImages = new List<SpriteByURL>();
        LoadedImages.AddRange(Avatars);
    }

    public static string SetImageByURL(Image imageComponent, string url)
    {
        string finalURL = "?";
        // Scans every entry, so if two entries share a URL the last match wins.
        for (int i=0;i<Instance.LoadedImages.Count;i++)
        {
            if (Instance.LoadedImages[i].ImageURL==url)
            {
                imageComponent.sprite = Instance.LoadedImages[i].SpriteRef;
                finalURL = url;
            }
        }
        if (finalURL=="?")
        {
            imageComponent.sprite = Instance.LoadedImages[0].SpriteRef;
        }
        return finalURL;
    }

    public static string GetRandomImageURL()
    {
        // Integer Random.Range excludes its upper bound, so picks come from index 1 to Count−1; at
        // least two entries are needed.
        return Instance.LoadedImages[UnityEngine.Random.Range(1, Instance.LoadedImages.Count)].ImageURL;
    }

    public static string SetRandomImage(Image imageComponent)
    {
        return SetImageByURL(imageComponent, GetRandomImageURL());
    }
}
