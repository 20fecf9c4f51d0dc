/*
 * Returns letter sprites and two-picture sprites by string key from one shared asset of this type.
 * The asset is resolved on first use and cached in a static field, and a key missing from either
 * table yields null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImageDicctionary : ScriptableObject
{
    [Header("Diccionario de Letras")]
    [HideInInspector] [SerializeField] ImageSerDic ImageLetterDictionary;

    [Header("Diccionario de Imagenes para dos imagenes")]
    [HideInInspector] [SerializeField] ImageSerDic ImageTwoImagesDictionary;
    [SerializeField] List<Sprite> ListaDeImagenes1;
    static ImageDicctionary _instance;
    static ImageDicctionary instance
    {
        get
        {
            // While the result stays null, resolution is retried on every access. During play,
            // GameFlow_Template.i supplies the asset unless it is null or isThisInstanceTest is
            // set; otherwise, and always outside play mode, the asset is loaded from Resources
            // under ImageDictionary.
            if (_instance == null)
            {
                if (Application.isPlaying)
                {
                    if (GameFlow_Template.i != null && !GameFlow_Template.isThisInstanceTest)
                    {
                        _instance = GameFlow_Template.i.Image_Dictionary;

                    }
                    else
                    {
                        _instance = Resources.Load("ImageDictionary") as ImageDicctionary;

                    }
                }
                else
                {
                    _instance = Resources.Load("ImageDictionary") as ImageDicctionary;

                }



            }
            return _instance;
        }
    }

    public static Sprite GetLetterImage(string key)
    {
        ImageSerDic dic = instance.ImageLetterDictionary;
        if (!dic.ContainsKey(key))
            return null;
        else
            return dic[key];
    }
    public static Sprite GetTwoImagesImage(string key)
    {
        ImageSerDic dic = instance.ImageTwoImagesDictionary;
        if (!dic.ContainsKey(key))
            return null;
        else
            return dic[key];
    }
}
