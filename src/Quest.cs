/*
 * A quest as the QUEST table holds it (ID, TYPE, QUESTPARENT, TITLE_KEY, DESC_KEY, the tile to place
 * it after and, last, its reward), and the values a condition is validated with.
 */
using System;

[Serializable]
public class Quest : Quest_Template
{
    public Quest() { }

    public Quest(int id, string type, int questParent, string titleKey, string descKey, int tileToPlaceAfter, int reward)
        : base(id, type, tileToPlaceAfter, titleKey, descKey, reward, questParent) { }
}

public class ValidateParameters
{
    public int ParameterInt1;
    public bool ParameterBool1;
    public bool ParameterBool2;
    public string ParameterString1 = string.Empty;
}
