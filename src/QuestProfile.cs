/*
 * Stores the player's quest conditions in one serialized list per condition type. AddCondition
 * creates a blank condition for a type string and appends it to the matching list of the current
 * profile. GetMyListOfConditions later walks every list and returns the conditions whose UniqueID
 * equals the quest's UniqueID. FixInterfaces swaps rush conditions for a newly built instance. To
 * add a new condition type, add its list, initialise it in the constructor, add a case in
 * AddCondition and add a block in GetMyListOfConditions.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity's field serializer stores plain serializable classes by their declared field type. A
/// single List&lt;QuestCondition&gt; would therefore not keep the concrete subclasses, so each type
/// gets its own list.
/// </summary>
[System.Serializable]
/// <summary>
/// Custom implementation for every project, please dont collapse global space maitainers.
/// </summary>
public class QuestProfile : QuestProfile_Template {


    //If you need new condition add here their lists y modify builder
    [SerializeField]
    List<QuestCondition_Flash> list_flash;
    [SerializeField]
    List<QuestCondition_Share> list_share;
    [SerializeField]
    List<QuestCondition_Hidden> list_hidden;
    [SerializeField]
    List<QuestCondition_Hint> list_hint;
    [SerializeField]
    List<QuestCondition_Levels> list_levels;
    [SerializeField]
    List<QuestCondition_Play> list_play;
    [SerializeField]
    List<QuestCondition_SuperFlash> list_superflash;
    [SerializeField]
    List<QuestCondition_Rush> list_rush;
    [SerializeField]
    List<QuestCondition_Shop> list_shop;
    [SerializeField]
    List<QuestCondition_Tile> list_tile;

    [SerializeField]
    List<QuestCondition_NoHintLevels> list_nohintlevels;
    [SerializeField]
    List<QuestCondition_2LanguageLevels> list_2Langlevels;
    [SerializeField]
    List<QuestCondition_3LanguageLevels> list_3Langlevels;

    //custom vars 
    IntVector POSICION_INICIALDELAPALBRA;

	/// <summary>
	/// Every list starts empty. AddCondition and GetMyListOfConditions still check each list for
	/// null, so a profile whose lists were set to null keeps working.
	/// </summary>
	public QuestProfile() {
        list_flash = new List<QuestCondition_Flash>();
        list_share = new List<QuestCondition_Share> ();
        list_hidden = new List<QuestCondition_Hidden> ();
        list_hint = new List<QuestCondition_Hint> ();
        list_levels = new List<QuestCondition_Levels> ();
        list_play = new List<QuestCondition_Play> ();
        list_superflash = new List<QuestCondition_SuperFlash> ();
        list_rush = new List<QuestCondition_Rush>();
        list_shop = new List<QuestCondition_Shop>();
        list_tile = new List<QuestCondition_Tile>();

        list_nohintlevels = new List<QuestCondition_NoHintLevels>();
        list_2Langlevels = new List<QuestCondition_2LanguageLevels>();
        list_3Langlevels = new List<QuestCondition_3LanguageLevels>();
	}


	/// <summary>
    /// Adds the condition.
    /// if new condition , modify code, we like to override base, so we have 2 ways to add condition , one generic, 
    /// but a good method modifying this method. 
    /// tiene mas lógica es mejor de esta manera.
    /// </summary>
    /// <returns>The condition.</returns>
    /// <param name="type">Type.</param>
    public static QuestCondition AddCondition(string type){
        // The method is static, so new conditions always go into the profile reachable through
        // GameFlow_Template.i.Profile.Quests, not into any QuestProfile the caller holds. That
        // chain must be non-null here, or a NullReferenceException is thrown.
        QuestProfile q = GameFlow_Template.i.Profile.Quests;
        // Each new condition comes from its default constructor, so it still has ID 0, an empty
        // Type and no UniqueID. It matches no quest in GetMyListOfConditions until its fields are
        // filled in, for example with SET_QuestCondition.
        switch(type){

            case "LEVELS":
                // A missing list is created on demand before the condition is appended; every case
                // below follows the same pattern.
                if(q.list_levels == null){q.list_levels = new List<QuestCondition_Levels>(); }
                QuestCondition_Levels levels = new QuestCondition_Levels();
                q.list_levels.Add(levels);
                return levels;
            case "TILE":
                if(q.list_tile == null){q.list_tile = new List<QuestCondition_Tile>(); }
                QuestCondition_Tile tile = new QuestCondition_Tile();
                q.list_tile.Add(tile);
                return tile;

            case "HINT":
                if(q.list_hint == null){q.list_hint = new List<QuestCondition_Hint>(); }
                QuestCondition_Hint hint = new QuestCondition_Hint();
                q.list_hint.Add(hint);
                return hint;
            case "SHARE":
                if(q.list_share == null){q.list_share = new List<QuestCondition_Share>(); }
                QuestCondition_Share share = new QuestCondition_Share();
                q.list_share.Add(share);
                return share;

            case "SHOP":
                if(q.list_shop == null){q.list_shop = new List<QuestCondition_Shop>(); }
                QuestCondition_Shop shop = new QuestCondition_Shop();
                q.list_shop.Add(shop);
                return shop;

            case "PLAY":
                if(q.list_play == null){q.list_play = new List<QuestCondition_Play>();}
                QuestCondition_Play play = new QuestCondition_Play();
                q.list_play.Add(play);
                return play;

            case "RUSH":
                if(q.list_rush == null){q.list_rush = new List<QuestCondition_Rush>(); }
                QuestCondition_Rush rush = new QuestCondition_Rush();
                q.list_rush.Add(rush);
                return rush;

            case "FLASH":
                if(q.list_flash == null){q.list_flash = new List<QuestCondition_Flash>();}
                QuestCondition_Flash flash = new QuestCondition_Flash();
                q.list_flash.Add(flash);
                return flash;
            
            case "SUPERFLASH":
                if(q.list_superflash == null){q.list_superflash = new List<QuestCondition_SuperFlash>();}
                QuestCondition_SuperFlash superFlash = new QuestCondition_SuperFlash();
                q.list_superflash.Add(superFlash);
                return superFlash;
            case "HIDDEN":
                if(q.list_hidden == null){q.list_hidden = new List<QuestCondition_Hidden>();}
                QuestCondition_Hidden hidden = new QuestCondition_Hidden();
                q.list_hidden.Add(hidden);
                return hidden;

            case "NOHINTLEVELS":
                if(q.list_nohintlevels == null){q.list_nohintlevels = new List<QuestCondition_NoHintLevels>();}
                QuestCondition_NoHintLevels noHintLevels=new QuestCondition_NoHintLevels();
                q.list_nohintlevels.Add(noHintLevels);
                return noHintLevels;

            case "2LANGLEVELS":
                if(q.list_2Langlevels == null){q.list_2Langlevels = new List<QuestCondition_2LanguageLevels>();}
                QuestCondition_2LanguageLevels twoLangLevels=new QuestCondition_2LanguageLevels();
                q.list_2Langlevels.Add(twoLangLevels);
                return twoLangLevels;

            case "3LANGLEVELS":
                if(q.list_3Langlevels == null){q.list_3Langlevels = new List<QuestCondition_3LanguageLevels>();}
                QuestCondition_3LanguageLevels threeLangLevels=new QuestCondition_3LanguageLevels();
                q.list_3Langlevels.Add(threeLangLevels);
                return threeLangLevels;
        }

        // An unknown type string adds nothing and returns null.
        return null;
    }
    /// <summary>
    /// OJO! A la hora de añadir una nueva condicion a la clase debe añadirse la indicacion en este switch.
    /// Aqui se asociaria el manager con la lista concreta de las condiciones, para tratarla y utilizarla
    /// </summary>
    /// <returns>The my list of conditions.</returns>
    /// <param name="quest">Quest.</param>
    public override List<QuestCondition> GetMyListOfConditions(Quest quest){

        // The result order follows the blocks below: all matching LEVELS conditions first, then
        // TILE, HINT and so on, each kept in its own list order. A null list is simply skipped.
        List<QuestCondition> result = new List<QuestCondition>();

        if(list_levels != null){
            // AddIfValid compares UniqueID strings. For example, a quest with UniqueID "Q1" and
            // levels conditions "Q1", "Q2", "Q1" adds the first and third. Two null IDs also
            // compare equal.
            list_levels.ForEach(x => {AddIfValid(quest, x, result);});
        }
        if(list_tile != null){
            list_tile.ForEach(x => {AddIfValid(quest, x, result);});
        }
        if(list_hint != null){
            list_hint.ForEach(x => {AddIfValid(quest, x, result);});
        }
        if(list_share != null){
            list_share.ForEach(x=> {AddIfValid(quest, x, result);});
        }
        if(list_shop != null){
            list_shop.ForEach(x => {AddIfValid(quest, x, result); });
        }
        if(list_play != null){
            list_play.ForEach(x => {AddIfValid(quest, x, result); });
        }
		if(list_rush != null){
			list_rush.ForEach(x => {AddIfValid(quest, x, result); });
		}
        if(list_flash != null){
            list_flash.ForEach(x => {AddIfValid(quest, x, result);});
        }
        if(list_superflash != null){
            list_superflash.ForEach(x => {AddIfValid(quest, x, result); });
        }
        if(list_hidden != null){
            list_hidden.ForEach(x => {AddIfValid(quest, x, result); });
        }

        if(list_nohintlevels != null){
            list_nohintlevels.ForEach(x => {AddIfValid(quest, x, result); });
        }

        if(list_2Langlevels != null){
            list_2Langlevels.ForEach(x => {AddIfValid(quest, x, result); });
        }

        if(list_3Langlevels != null){
            list_3Langlevels.ForEach(x => {AddIfValid(quest, x, result); });
        }

        return result;
    }

    /// <summary>
    /// Fixs the interfaces.
    /// </summary>
    /// <returns>The interfaces.</returns>
    /// <param name="qc">Qc.</param>
    public override QuestCondition FixInterfaces(QuestCondition qc){
        // Only rush conditions are rebuilt, through the QuestCondition_Rush constructor that takes
        // an existing rush condition. The caller gets that new object, not the one stored in
        // list_rush. Every other condition is returned as the same instance.
        if(qc is QuestCondition_Rush){
            return new QuestCondition_Rush(qc as QuestCondition_Rush);
        }
        return qc;
    }
}
