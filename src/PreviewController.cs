/*
 * The row of boxes where the word is built. On GEvent_InitializePreview it lays out one box a
 * letter of the word, cloned from BoxTemplate and named Box0, Box1, ... in word order, showing the
 * letters already placed (the free ones among them). It follows the key and hint events: a letter
 * flying in shows once the key animation lands, a letter taken out empties its box at once.
 * Tapping a box that holds a letter the player placed fires GEvent_PreviewKeyClicked while the level
 * is played; free letters stay. On GEvent_PreviewPlayerWon_StartAnimacion the boxes pop one after another, then the
 * event's Callback runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PreviewController : MonoBehaviour
{
    public static PreviewController i;

    [SerializeField] GameObject BoxTemplate;
    [SerializeField] RectTransform BoxesParent;
    [SerializeField] float BoxSpacing = 110f;
    [SerializeField] float MaxWidth = 900f;
    [SerializeField] float WinAnimation_BoxTime = .25f;
    [SerializeField] float WinAnimation_BoxDelay = .08f;
    [SerializeField] float WinAnimation_Scale = 1.25f;

    List<GameObject> boxes = new List<GameObject>();
    KeyData?[] boxData = new KeyData?[0];
    Coroutine[] pending = new Coroutine[0];

    void Awake()
    {
        i = this;
    }

    void OnEnable()
    {
        GEvent<GEvent_InitializePreview>.RegisterListener(OnInitializePreview);
        GEvent<GEvent_KeyAdded>.RegisterListener(OnKeyAdded);
        GEvent<GEvent_KeyRemoved>.RegisterListener(OnKeyRemoved);
        GEvent<GEvent_Hint_SameFound>.RegisterListener(OnHintSameFound);
        GEvent<GEvent_Hint_MoveLetterInsidePreview>.RegisterListener(OnHintMove);
        GEvent<GEvent_PreviewPlayerWon_StartAnimacion>.RegisterListener(OnPlayerWon);
    }

    void OnDisable()
    {
        GEvent<GEvent_InitializePreview>.UnregisterListener(OnInitializePreview);
        GEvent<GEvent_KeyAdded>.UnregisterListener(OnKeyAdded);
        GEvent<GEvent_KeyRemoved>.UnregisterListener(OnKeyRemoved);
        GEvent<GEvent_Hint_SameFound>.UnregisterListener(OnHintSameFound);
        GEvent<GEvent_Hint_MoveLetterInsidePreview>.UnregisterListener(OnHintMove);
        GEvent<GEvent_PreviewPlayerWon_StartAnimacion>.UnregisterListener(OnPlayerWon);
    }

    public RectTransform KeyPosition(int previewIndex)
    {
        return boxes[previewIndex].GetComponent<RectTransform>();
    }

    void OnInitializePreview(GEvent_InitializePreview info)
    {
        StopAllCoroutines();
        List<KeyData?> chars = info.session.PreviewChars;
        int n = chars.Count;
        boxData = new KeyData?[n];
        pending = new Coroutine[n];
        float spacing = Mathf.Min(BoxSpacing, MaxWidth / Mathf.Max(n, 1));
        for (int b = 0; b < n; b++)
        {
            if (b == boxes.Count)
            {
                GameObject go = Instantiate(BoxTemplate, BoxesParent);
                int index = b;
                go.GetComponent<TButton>().OnClick += () => BoxClicked(index);
                boxes.Add(go);
            }
            GameObject box = boxes[b];
            box.name = "Box" + b;
            box.SetActive(true);
            RectTransform rt = box.GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2((b - (n - 1) / 2f) * spacing, 0);
            rt.localScale = Vector3.one;

            KeyData? d = chars[b];
            SetBox(b, d, d.HasValue ? info.Get_SpriteDelegate(d.Value.ImageKey, d.Value.Char, d.Value.isFree) : info.EmptyPreviewSprite);
        }
        for (int b = n; b < boxes.Count; b++)
        {
            boxes[b].SetActive(false);
        }
    }

    void OnKeyAdded(GEvent_KeyAdded info)
    {
        SetBoxAfterAnimation(info.data.Selected_Position, info.data, info.sprite);
    }

    void OnKeyRemoved(GEvent_KeyRemoved info)
    {
        SetBox(info.PreviewPosition, null, info.emptySprite);
    }

    void OnHintSameFound(GEvent_Hint_SameFound info)
    {
        SetBox(info.data.Selected_Position, info.data, info.sprite);
    }

    void OnHintMove(GEvent_Hint_MoveLetterInsidePreview info)
    {
        SetBox(info.LastSelectedPosition, null, info.emptySprite);
        SetBoxAfterAnimation(info.data.Selected_Position, info.data, info.sprite);
    }

    void SetBox(int b, KeyData? data, Sprite sprite)
    {
        if (pending[b] != null)
        {
            StopCoroutine(pending[b]);
            pending[b] = null;
        }
        boxData[b] = data;
        boxes[b].GetComponent<Image>().sprite = sprite;
    }

    // The box holds the letter at once; its sprite shows when the flying key lands.
    void SetBoxAfterAnimation(int b, KeyData data, Sprite sprite)
    {
        SetBox(b, data, boxes[b].GetComponent<Image>().sprite);
        pending[b] = StartCoroutine(_showLater(b, sprite));
    }

    IEnumerator _showLater(int b, Sprite sprite)
    {
        yield return new WaitForSeconds(GameParticles.Keys_AnimationTime);
        pending[b] = null;
        boxes[b].GetComponent<Image>().sprite = sprite;
    }

    void BoxClicked(int b)
    {
        // Once the level is finished its session is gone; the word stays as it is.
        if (GameFlow_Template.i.CurrentSession.NewSession || b >= boxData.Length || !boxData[b].HasValue || boxData[b].Value.isFree)
            return;

        GEvent_PreviewKeyClicked e = new GEvent_PreviewKeyClicked();
        e.data = boxData[b].Value;
        e.Description = "Preview: box " + b + " (" + e.data.Char + ") clicked";
        e.FireEvent();
    }

    void OnPlayerWon(GEvent_PreviewPlayerWon_StartAnimacion info)
    {
        StartCoroutine(_winAnimation(info.Callback));
    }

    IEnumerator _winAnimation(System.Action callback)
    {
        for (int b = 0; b < boxData.Length; b++)
        {
            StartCoroutine(_pop(boxes[b].GetComponent<RectTransform>()));
            yield return new WaitForSeconds(WinAnimation_BoxDelay);
        }
        yield return new WaitForSeconds(WinAnimation_BoxTime);
        if (callback != null)
            callback();
    }

    IEnumerator _pop(RectTransform rt)
    {
        for (float t = 0; t < WinAnimation_BoxTime; t += Time.deltaTime)
        {
            rt.localScale = Vector3.one * (1 + (WinAnimation_Scale - 1) * Mathf.Sin(Mathf.PI * t / WinAnimation_BoxTime));
            yield return null;
        }
        rt.localScale = Vector3.one;
    }
}
