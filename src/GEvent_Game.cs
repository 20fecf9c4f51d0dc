/*
 * The play scene's events between GameController and the keyboard, the preview and the particles.
 */
using System;
using UnityEngine;

/// <summary>
/// Each class is a separate event type with its own static listener list, because GEvent&lt;T&gt;
/// keeps a separate list for each T.
/// </summary>
public class GEvent_InitializeKeyBoard : GEvent<GEvent_InitializeKeyBoard>
{
    public LevelSession session;
}

public class GEvent_InitializePreview : GEvent<GEvent_InitializePreview>
{
    public LevelSession session;
    public GetSpriteFromKeyDelegate Get_SpriteDelegate;
    public Sprite EmptyPreviewSprite;
}

public class GEvent_KeyAdded : GEvent<GEvent_KeyAdded>
{
    public KeyData data;
    public Sprite emptySprite;
    public Sprite sprite;
    public Sprite NonFreeSprite;
}

public class GEvent_KeyRemoved : GEvent<GEvent_KeyRemoved>
{
    public KeyData data;
    public int PreviewPosition;
    public Sprite emptySprite;
    public Sprite sprite;
}

public class GEvent_PreviewKeyClicked : GEvent<GEvent_PreviewKeyClicked>
{
    public KeyData data;
}

public class GEvent_PreviewPlayerWon_StartAnimacion : GEvent<GEvent_PreviewPlayerWon_StartAnimacion>
{
    /// <summary>
    /// Listeners receive the Callback; nothing here calls it, so whether and when it runs is up to
    /// them.
    /// </summary>
    public Action Callback;
}
