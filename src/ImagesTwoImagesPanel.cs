/*
 * While enabled, fills the two puzzle images from the two-picture table whenever the initialize
 * event carries a pair of keys. A key not in the table leaves that image with a null sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImagesTwoImagesPanel : MonoBehaviour
{
    [SerializeField] Image Image1, Image2;
    private void OnEnable()
    {
        GEvent<GEvent_ImageTwoImagesPanelInitialize>.RegisterListener(OnInitializePanel);
    }
    private void OnDisable()
    {
        GEvent<GEvent_ImageTwoImagesPanelInitialize>.UnregisterListener(OnInitializePanel);
    }
    void OnInitializePanel(GEvent_ImageTwoImagesPanelInitialize info)
    {
        Image1.sprite = ImageDicctionary.GetTwoImagesImage(info.Image1Key);
       Image2.sprite = ImageDicctionary.GetTwoImagesImage(info.Image2Key);
    }
}
public class GEvent_ImageTwoImagesPanelInitialize : GEvent<GEvent_ImageTwoImagesPanelInitialize>
{
    public string Image1Key;
    public string Image2Key;
}
