/*
 * Shows enlarged copies of two thumbnail images over a backing panel, each with its own open and
 * close animation. For each image, three flags track whether it is open, whether an animation is
 * running and whether a close was asked for mid-animation, so a close request never cuts an
 * opening animation short.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImagePreviewPanel : MonoBehaviour
{
    [SerializeField] GameObject BackPanel;
    [SerializeField] TwoImagesSingleImage previewImage1;
    [SerializeField] TwoImagesSingleImage previewImage2;
    [SerializeField] Image Image1;
    [SerializeField] Image Image2;

    bool Image1Opened, Image1Animating, Image1SetToClose;
    bool Image2Opened, Image2Animating, Image2SetToClose;
    public void OpenImage1()
    {
        Image1Opened = true;
        Image1Animating = true;
        Image1SetToClose = false;
        // The preview shows whatever sprite the thumbnail holds at the moment of opening.
        previewImage1.myImage.sprite = Image1.sprite;
        BackPanel.SetActive(true);
        previewImage1.gameObject.SetActive(true);
        previewImage1.OpenAnimation(() =>
        {
            Image1Animating = false;
            // A CloseImages call made while opening set this flag, and the close starts only now
            // that the open animation has finished.
            if (Image1SetToClose )
            {
                CloseImage1();
            }
        });
    }
    public void OpenImage2()
    {
        Image2Opened = true;
        Image2Animating = true;
        Image2SetToClose = false;
        previewImage2.myImage.sprite = Image2.sprite;
        BackPanel.SetActive(true);
        previewImage2.gameObject.SetActive(true);
        previewImage2.OpenAnimation(() =>
        {
            Image2Animating = false;
            if (Image2SetToClose)
            {
                CloseImage2();
            }
        });
    }
    public void CloseImages()
    {

        if (Image1Opened)
        {
            // A running opening defers the close instead of being interrupted. An image that is
            // already closing has Opened false and is skipped here.
            if (Image1Animating)
            {
                Image1SetToClose = true;
            }
            else
            {
                CloseImage1();
            }
        }
        if (Image2Opened)
        {
            if (Image2Animating)
            {
                Image2SetToClose = true;
            }
            else
            {
                CloseImage2();
            }
        }
    }

    void CloseImage1()
    {
        Image1Opened = false;
        Image1Animating = true;
        previewImage1.CloseAnimation(() =>
        {
            previewImage1.gameObject.SetActive(false);
            Image1Animating = false;
            if (!previewImage2.gameObject.activeSelf) BackPanel.SetActive(false);
        });
    }
    void CloseImage2()
    {
        Image2Opened = false;
        Image2Animating = true;
        previewImage2.CloseAnimation(() =>
        {
            previewImage2.gameObject.SetActive(false);
            Image2Animating = false;
            if (!previewImage1.gameObject.activeSelf) BackPanel.SetActive(false);
        });
    }
}
