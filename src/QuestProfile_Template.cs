/*
 * Base quest profile that holds the current levels-menu quest, the active quest list and the
 * completed quest list. The current quest and the active list are fetched from
 * QuestManager_Template.i on first read, and the completed list starts empty. Subclasses provide
 * condition storage through GetMyListOfConditions and FixInterfaces, and use AddIfValid to match
 * conditions to a quest by UniqueID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  ESTA INSTANCIADO EN GAMEFLOW , POR CADA GAMEFLOW habra un quest_profile especializado
/// </summary>
[System.Serializable]
public abstract class QuestProfile_Template {

    #region campos 
    [SerializeField]
    Quest _CurrentLevelsQuest; // Currrent levels quest
    [SerializeField]
    List<Quest>_ActiveQuestList; // Quests que se generaran al principio. 
	[SerializeField]
	List<Quest>_CompletedQuestList; // Completadas
    #endregion 

    #region genericidades
    public abstract List<QuestCondition> GetMyListOfConditions(Quest quest);
    public abstract QuestCondition FixInterfaces(QuestCondition qc);
    #endregion 

    #region constructores
    public QuestProfile_Template() {
    }
    #endregion

    #region propiedades
    public Quest CurrentLevelsQuest{ 
        get{ 
            // A missing quest is looked up again on every read until the manager returns one.
            if(this._CurrentLevelsQuest==null){
                this._CurrentLevelsQuest = QuestManager_Template.i.FirstLevelsMenuQuest();
            }
            if(this._CurrentLevelsQuest==null){ // si no encuentra la primera misión retorna null
                return null;
            }
            // A stored quest with ID 0 is treated like a missing one and replaced by a new lookup.
            // Whatever that second lookup returns, including null, is returned.
            if(this._CurrentLevelsQuest.ID==0){
                this._CurrentLevelsQuest = QuestManager_Template.i.FirstLevelsMenuQuest();
            }
            return this._CurrentLevelsQuest;
        }
        set{ 
            this._CurrentLevelsQuest = value;
        }
    }
        public bool isCurrentLevelsQuestEmpty{
            get{
                // This reads the field directly, so it never triggers the lookup in
                // CurrentLevelsQuest. A stored quest with ID 0 still counts as not empty.
                if(this._CurrentLevelsQuest==null){
                    return true;
                }
                return false;
            }
        }

    public void GenerateNewQuests(){
        // This always replaces the active list, whereas ActiveQuestList generates the defaults
        // only when the field is null.
        this._ActiveQuestList =QuestManager_Template.i.GenerateDefaultListOfQuest() ;
    }
    
    public List<Quest> ActiveQuestList{ 
        get{ 
            if(this._ActiveQuestList==null){
                this._ActiveQuestList =  QuestManager_Template.i.GenerateDefaultListOfQuest();
            }
            return this._ActiveQuestList;
        }
        set{
            this._ActiveQuestList = value;
        }
    }
        public bool isActiveQuestEmpty{
            get{
                // Null and zero-length lists both count as empty, and no defaults are generated.
                if(this._ActiveQuestList==null){
                    return true;
                }

                if(this._ActiveQuestList.Count==0){
                    return true;
                }
                return false;
            }
        }

	public List<Quest> CompletedQuestList{ 
		get{ 
			if(this._CompletedQuestList==null){
				this._CompletedQuestList = new List<Quest>();
			}
			return this._CompletedQuestList;
		}
		set{
			this._CompletedQuestList = value;
		}
	}
		public bool isCompletedQuestListEmpty{
			get{
				// This reads the field, so checking it does not create the list the way
				// CompletedQuestList does.
				if(this._CompletedQuestList==null){
					return true;
				}

				if(this._CompletedQuestList.Count==0){
					return true;
				}
				return false;
			}
		}
    #endregion 

    #region utility protected
    // due to complexity to manage generic <T> methods , let the child user the method
    protected void AddIfValid(Quest q, QuestCondition cond, List<QuestCondition> result) { if(q.UniqueID == cond.UniqueID) { result.Add(cond); } }
    #endregion 

}
