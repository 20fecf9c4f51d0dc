/*
 * Lays out the level's keyboard: on GEvent_InitializeKeyBoard one SingleKeyUI a key of the
 * session's keyboard, cloned from KeyTemplate and named Key0, Key1, ... in keyboard order, in rows
 * of KeysPerRow centred on KeysParent. Keys left over from an earlier layout go back to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places one key per entry of the session's keyboard, reusing the key objects from earlier
/// layouts.
/// </summary>
public class KeyBoardController : MonoBehaviour
{
    public static KeyBoardController i;

    [SerializeField] SingleKeyUI KeyTemplate;
    [SerializeField] RectTransform KeysParent;
    [SerializeField] int KeysPerRow = 8;
    [SerializeField] Vector2 KeySpacing = new Vector2(110, 120);

    /// <summary>
    /// Grows across layouts and never shrinks; index k holds the key named Key k, and entries past
    /// the current keyboard's count stay inactive.
    /// </summary>
    List<SingleKeyUI> keys = new List<SingleKeyUI>();

    void Awake()
    {
        i = this;
    }

    void OnEnable()
    {
        GEvent<GEvent_InitializeKeyBoard>.RegisterListener(OnInitializeKeyBoard);
    }

    void OnDisable()
    {
        GEvent<GEvent_InitializeKeyBoard>.UnregisterListener(OnInitializeKeyBoard);
    }

    public RectTransform KeyPosition(int keyboardIndex)
    {
        // Indexed by keyboard order, so it is only meaningful after a layout has run.
        return keys[keyboardIndex].myImageRT;
    }

    void OnInitializeKeyBoard(GEvent_InitializeKeyBoard info)
    {
        List<KeyData> data = info.session.KeyboardCharacters_list;
        // Row count rounded up; for example, 19 keys in rows of 8 give (19+7)/8 = 3 rows.
        int rows = (data.Count + KeysPerRow - 1) / KeysPerRow;
        for (int k = 0; k < data.Count; k++)
        {
            // k climbs by one, so a new key is only ever appended at the end.
            if (k == keys.Count)
            {
                GameObject go = Instantiate(KeyTemplate.gameObject, KeysParent);
                SingleKeyUI created = go.GetComponent<SingleKeyUI>();
                // The click handler is wired once, at creation, so a reused key does not get a
                // second subscription.
                go.GetComponent<TButton>().OnClick += created.KeyClicked;
                keys.Add(created);
            }
            SingleKeyUI key = keys[k];
            key.gameObject.name = "Key" + k;
            key.gameObject.SetActive(true);

            int row = k / KeysPerRow;
            // The last row may be short; it is centred on its own width. For example, key 17 of 19
            // has row 2, inRow 3 and col 1, which gives x = 0 and y = -120.
            int inRow = Mathf.Min(KeysPerRow, data.Count - row * KeysPerRow);
            int col = k % KeysPerRow;
            key.GetComponent<RectTransform>().anchoredPosition = new Vector2(
                (col - (inRow - 1) / 2f) * KeySpacing.x,
                ((rows - 1) / 2f - row) * KeySpacing.y);

            KeyData d = data[k];
            key.InitialzeKey(d, GameController.GetSpriteFromDictionary(d.ImageKey, d.Char, false), d.KeyBoard_Position);
        }
        for (int k = data.Count; k < keys.Count; k++)
        {
            keys[k].ResetKeyFromPool();
            keys[k].gameObject.SetActive(false);
        }
    }
}
