/*
 * Reads game data from an SQLite database that is copied from the application's packaged assets
 * into persistent storage, and copied again when the profile flags a database update. The
 * constructor makes sure the file exists, opens one connection and creates one command object.
 * Every query method reuses that command by overwriting its text and parameters. The public static
 * methods each build a fresh DBReader, call the matching instance query and close the connection,
 * so no state carries over between calls. Quest queries map QUEST rows into Quest objects, assign
 * each a unique ID, close the row reader, then load each quest's conditions through the same
 * shared command.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Data;
using Mono.Data.Sqlite;
using System.IO;
using System.Text;

/// <summary>
/// Subclasses supply the database file name, the market quest type string and how level parameters
/// are built, while this base class owns the connection lifecycle and the shared queries.
/// </summary>
public abstract class DBReader_Template
{
    /// <summary>
    /// One connection and one command serve this instance for its whole life; every query sets
    /// dbcmd.CommandText before executing, so queries on one instance run one after another, never
    /// interleaved.
    /// </summary>
    protected IDbConnection dbconn;
    protected IDbCommand dbcmd;
    private string conn;

    /// <summary>
    /// Real-time seconds spent waiting for the packaged database to load in the constructor,
    /// compared against the 10-second limit.
    /// </summary>
    private float timerLoop;
    protected string languagePSufix;

    //-------------------------------------
    // Abstract properties/methods
    //-------------------------------------
    protected abstract string DB_FILENAME { get; }
    protected abstract string Market_Quest { get; }

	protected abstract LevelParameters _GetLevelParameters (int id);

    public DBReader_Template()
    {
        // When the profile marks the database as outdated, the flag is cleared and saved before
        // the old copy is deleted, so the deletion happens once per update; if the copy below then
        // fails, the next run still finds no file and copies again.
        bool isNewVersion = GameFlow_Template.i.Profile.UpdateBD;
        string filepath = Application.persistentDataPath + "/" + DB_FILENAME;

        //Check if we have copied the database from streaming assets...
        bool baseAlreadyCopied = File.Exists(filepath);

        //We only need know if we have to update the DB...OR NOT
        if (isNewVersion)
        {
            Trace.Log("DBReader: (Android) New version found, deleting old BBDD");
            GameFlow_Template.i.Profile.UpdateBD = false;
            GameFlow_Template.i.Profile.Save();

            if (baseAlreadyCopied)
            {
                File.Delete(filepath);
            }

            // Checked again so the copy step below runs once the old file is gone.
            baseAlreadyCopied = File.Exists(filepath);
        }

        if (!baseAlreadyCopied)
        {
            Trace.Log("DBReader: (Android) No old BBDD found, copying new one to persistent data");
            // Reads the database bundled inside the application archive at dataPath, using the
            // jar:file URL form with '!/assets/' to address an entry inside it.
            WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + DB_FILENAME);
            float loadStarted = Time.realtimeSinceStartup;
            // Blocks the calling thread while polling isDone; the loop stops once more than 10
            // seconds of real time have passed, even if the load has not finished.
            while (!loadDB.isDone)
            {
                timerLoop = Time.realtimeSinceStartup - loadStarted;
                if(timerLoop > 10)
                {
                    break;
                }
            }

            // A timed-out or failed load throws before anything is written, so no partial file is
            // left at filepath.
            if (!loadDB.isDone || !string.IsNullOrEmpty(loadDB.error))
                throw new IOException("DBReader: the database could not be copied: " + loadDB.error);
            File.WriteAllBytes(filepath, loadDB.bytes);
        }

        // The connection string points SQLite at the persistent copy; the command created below is
        // the one every query method reuses.
        conn = "URI=file:" + filepath;
        dbconn = new SqliteConnection(conn);
        dbconn.Open();
        dbcmd = dbconn.CreateCommand();
    }

    /// <summary>
    /// Releases the command and connection and sets both to null, so any later query on this
    /// instance hits a null field.
    /// </summary>
    public virtual void closeDB()
    {
        dbcmd.Dispose();
        dbcmd = null;
        dbconn.Close();
        dbconn = null;
    }

    /// <summary>
    /// Attaches a named value to the shared command; callers clear dbcmd.Parameters before adding
    /// and after reading, so parameters do not carry over into later queries on the same command.
    /// </summary>
    private void AddParameter(string name, object value)
    {
        IDbDataParameter parameter = dbcmd.CreateParameter();
        parameter.ParameterName = name;
        parameter.Value = value;
        dbcmd.Parameters.Add(parameter);
    }

    /// <summary>
    /// Keeps only letters, digits and underscores so that a caller-supplied language code can be
    /// spliced into a column name; for example "en-US" becomes "enUS" and null becomes an empty
    /// string.
    /// </summary>
    private static string SanitizeIdentifier(string value)
    {
        if (value == null)
            return string.Empty;

        StringBuilder builder = new StringBuilder();
        foreach (char ch in value)
        {
            if (char.IsLetterOrDigit(ch) || ch == '_')
                builder.Append(ch);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Every public static helper follows this pattern: a new DBReader runs the constructor (copy
    /// check, then open), one query runs, and closeDB releases the connection, so each call reopens
    /// the file.
    /// </summary>
    public static List<int> GetLevelsAtTile(int tile_ID)
    {
        List<int> levels = null;
        
        DBReader database = new DBReader();
        levels = database._GetLevelsAtTile(tile_ID);
        database.closeDB();

        return levels;
    }

    private List<int> _GetLevelsAtTile(int tile_ID)
    {
        List<int> levels = new List<int>();

        // Returns the IDs of all level rows whose PARENTLEVEL equals the tile, or an empty list
        // when the tile has none.
        string command = "SELECT ID FROM LEVELPARAMETERS WHERE PARENTLEVEL=" + tile_ID;
        dbcmd.CommandText = command;
        IDataReader reader = dbcmd.ExecuteReader();

        while (reader.Read())
        {
            levels.Add(reader.GetInt16(0));
        }

        reader.Close();
        reader = null;

        return levels;
    }

    public static int GetMaxTile()
    {
        int max = 0;

        DBReader database = new DBReader();
        max = database._GetMaxTile();
        database.closeDB();

        return max;
    }

    protected virtual int _GetMaxTile()
    {
        //Get the word_XX field to be checked with the langage option
        string langISOCode = Localization.LanguageShortCodes(Localization.SelectedLanguage)[0];
        // Finds the highest PARENTLEVEL among levels that have a non-empty word for that language;
        // MAX yields one NULL row when nothing matches, which leaves max at 0.
        string command = "SELECT MAX(PARENTLEVEL) FROM LEVELPARAMETERS WHERE WORD_" + langISOCode + " IS NOT NULL AND WORD_" + langISOCode + " != ''";
        dbcmd.CommandText = command;
        IDataReader reader = dbcmd.ExecuteReader();

        int max = 0;

        while (reader.Read())
        {
            if (!reader.IsDBNull(0)) { max = reader.GetInt16(0); }
        }

        reader.Close();
        reader = null;

        return max;
    }

    public static int GetMaxLevel(bool useOtherLang = false, string codeLang = "EN")
    {
        int max = 0;

        DBReader database = new DBReader();
        max = database._GetMaxLevel(useOtherLang, codeLang);
        database.closeDB();

        return max;
    }

    protected virtual int _GetMaxLevel(bool useOtherLang = false, string codeLang = "EN")
    {
        //Get the word_XX field to be checked with the langage option
        string langISOCode = Localization.LanguageShortCodes(Localization.SelectedLanguage)[0];
        // The override code is sanitized before it goes into the column name; when useOtherLang is
        // false, codeLang is ignored.
        if (useOtherLang)
            langISOCode = SanitizeIdentifier(codeLang);

        // Uses the same filter as _GetMaxTile but over level IDs; for example, useOtherLang with
        // "FR" checks WORD_FR, and no matching rows returns 0.
        string command = "SELECT MAX(ID) FROM LEVELPARAMETERS WHERE WORD_" + langISOCode + " IS NOT NULL AND WORD_" + langISOCode + " != ''";
        dbcmd.CommandText = command;
        IDataReader reader = dbcmd.ExecuteReader();

        int max = 0;

        while (reader.Read())
        {
            if (!reader.IsDBNull(0)) { max = reader.GetInt16(0); }
        }

        reader.Close();
        reader = null;

        return max;
    }

    public static List<int> GetQuestBetween(int min, int max)
    {
        List<int> ret;
        DBReader database = new DBReader();
        ret = database._GetQuestBetween(min, max);
        database.closeDB();
        return ret;
    }

    private List<int> _GetQuestBetween(int min, int max)
    {
        // The range is half-open: min 3 and max 6 return the menu IDs 3, 4 and 5 of levels quests,
        // in whatever order SQLite yields them.
        string command = "SELECT PARENT_LEVELS_MENU_ID FROM QUEST WHERE PARENT_LEVELS_MENU_ID >= " + min + " AND PARENT_LEVELS_MENU_ID < " + max + " AND TYPE == 'LEVELSQUEST'";
        dbcmd.CommandText = command;
        IDataReader reader = dbcmd.ExecuteReader();
        List<int> ret = new List<int>();

        while (reader.Read())
        {
            ret.Add(reader.GetInt16(0));
        }

        // Clean up the reader.
        reader.Close();
        reader = null;

        return ret;
    }

    public static Quest GetQuestByID(int QuestID)
    {
        Quest ret;
        DBReader database = new DBReader();
        ret = database._GetQuestByID(QuestID);
        database.closeDB();
        return ret;
    }

    public static Quest GetNextLevelsQuest(int previousTile)
    {
        Quest ret;
        DBReader database = new DBReader();
        ret = database._GetNextLevelsQuest(previousTile);
        database.closeDB();
        return ret;
    }

    public static List<Quest> GetAllLevelsQuest()
    {
        List<Quest> ret;
        DBReader database = new DBReader();
        ret = database._GetAllLevelsQuest();
        database.closeDB();
        return ret;
    }

    protected virtual List<Quest> _GetAllLevelsQuest()
    {
        // SELECT * relies on column order: 0 ID, 1 TYPE, 2 parent quest, 3 title key, 4
        // description key, 5 parent tile, 6 parent level; every QUEST query in this class reads
        // that same layout.
        string command = "SELECT * FROM QUEST Q WHERE Q.TYPE == 'LEVELSQUEST'";

        dbcmd.CommandText = command;
        IDataReader reader = dbcmd.ExecuteReader();

        List<Quest> ret = new List<Quest>();

        while (reader.Read())
        {
            int ID = reader.GetInt16(0);
            string Type_string = reader.GetString(1);
            // Nullable columns default to 0 or an empty string instead of throwing.
            int parentQuestID = 0;
            if (!reader.IsDBNull(2))
            {
                parentQuestID = reader.GetInt16(2);
            }
            string Title_key = string.Empty;
            if (!reader.IsDBNull(3))
            {
                Title_key = reader.GetString(3);
            }
            string Description_key = string.Empty;
            if (!reader.IsDBNull(4))
            {
                Description_key = reader.GetString(4);
            }
            int parentLevelTile_ID = 0;
            if (!reader.IsDBNull(5))
            {
                parentLevelTile_ID = reader.GetInt16(5);
            }
            int parentLevel_ID = 0;
            if (!reader.IsDBNull(6))
            {
                parentLevel_ID = reader.GetInt16(6);
            }
            Quest q = new Quest(ID, Type_string, parentQuestID, Title_key, Description_key, parentLevelTile_ID, parentLevel_ID);
            // UniqueID must be set before the conditions load, because each condition is given
            // parentQuest.UniqueID.
            q.UniqueID = QuestManager_Template.GenerateUniqueID(q);

            ret.Add(q);
        }

        // Clean up the reader.
        reader.Close();
        reader = null;

        // Conditions load only after the reader is closed, since _GetAllConditionsOnQuest rewrites
        // the shared command text and opens its own reader on it.
        for (int i = 0; i < ret.Count; i++)
        {
            ret[i]._DefineQuestConditions(_GetAllConditionsOnQuest(ret[i].ID, ret[i]));
        }

        return ret;
    }

    protected virtual Quest _GetQuestByID(int QuestID)
    {
        // Only the first row is read; a missing ID yields null and skips the conditions lookup.
        string command = "SELECT * FROM QUEST Q WHERE Q.ID = " + QuestID;

        dbcmd.CommandText = command;
        IDataReader reader = dbcmd.ExecuteReader();

        Quest ret = null;

        // Get the content of the query for each element.
        if (reader.Read())
        {
            int ID = reader.GetInt16(0);
            string Type_string = reader.GetString(1);

            int parentQuestID = 0;
            if (!reader.IsDBNull(2))
            {
                parentQuestID = reader.GetInt16(2);
            }

            string Title_key = string.Empty;
            if (!reader.IsDBNull(3))
            {
                Title_key = reader.GetString(3);
            }

            string Description_key = string.Empty;
            if (!reader.IsDBNull(4))
            {
                Description_key = reader.GetString(4);
            }

            int parentLevelTile_ID = 0;
            if (!reader.IsDBNull(5))
            {
                parentLevelTile_ID = reader.GetInt16(5);
            }

            int parentLevel_ID = 0;
            if (!reader.IsDBNull(6))
            {
                parentLevel_ID = reader.GetInt16(6);
            }

            ret = new Quest(ID, Type_string, parentQuestID, Title_key, Description_key, parentLevelTile_ID, parentLevel_ID);
            ret.UniqueID = QuestManager_Template.GenerateUniqueID(ret);
        }
   
        // Clean up the reader.
        reader.Close();
        reader = null;

        //Add quest's conditions
        if (ret != null)
            ret._DefineQuestConditions(_GetAllConditionsOnQuest(ret.ID, ret));
     
        return ret;
    }

    protected virtual Quest _GetNextLevelsQuest(int previousTile)
    {
        // Picks the levels quest with the smallest menu ID strictly above previousTile; for
        // example, quests at 2, 5 and 9 with previousTile 4 give the quest at 5, and when nothing
        // lies above, the result is null.
        string command = "SELECT* FROM QUEST Q WHERE Q.TYPE = 'LEVELSQUEST' and parent_levels_menu_id > " + previousTile + " order by parent_levels_menu_id limit 1";

        dbcmd.CommandText = command;
        IDataReader reader = dbcmd.ExecuteReader();

        Quest ret = null;

        // Get the content of the query for each element.
        if (reader.Read())
        {
            int ID = reader.GetInt16(0);
            string Type_string = reader.GetString(1);

            int parentQuestID = 0;
            if (!reader.IsDBNull(2))
            {
                parentQuestID = reader.GetInt16(2);
            }

            string Title_key = string.Empty;
            if (!reader.IsDBNull(3))
            {
                Title_key = reader.GetString(3);
            }

            string Description_key = string.Empty;
            if (!reader.IsDBNull(4))
            {
                Description_key = reader.GetString(4);
            }

            int parentLevelTile_ID = 0;
            if (!reader.IsDBNull(5))
            {
                parentLevelTile_ID = reader.GetInt16(5);
            }

            int parentLevel_ID = 0;
            if (!reader.IsDBNull(6))
            {
                parentLevel_ID = reader.GetInt16(6);
            }

            ret = new Quest(ID, Type_string, parentQuestID, Title_key, Description_key, parentLevelTile_ID, parentLevel_ID);
            ret.UniqueID = QuestManager_Template.GenerateUniqueID(ret);
        }
   
        // Clean up the reader.
        reader.Close();
        reader = null;

        if (ret == null)
            return null;
        else
            ret._DefineQuestConditions(_GetAllConditionsOnQuest(ret.ID, ret));

        return ret;
    }

    protected virtual List<QuestCondition> _GetAllConditionsOnQuest(int Quest_ID, Quest parentQuest)
    {
        // Joins each condition to its parent quest through QUESTPARENT and returns them in row
        // order; a quest without conditions gets an empty list.
        string command = "SELECT C.ID, C.TYPE, C.COND_TITLE_KEY, C.COND_DESC_KEY, C.PARAMETER1, C.PARAMETER2 FROM QUEST Q INNER JOIN QUEST_CONDITIONS C ON Q.ID = C.QUESTPARENT" +
            " WHERE Q.ID = " + Quest_ID;

        dbcmd.CommandText = command;
        IDataReader reader = dbcmd.ExecuteReader();

        List<QuestCondition> ret = new List<QuestCondition>();

        while (reader.Read())
        {
            int ID = reader.GetInt16(0);
            string Type_string = reader.GetString(1);
            string Title_key = string.Empty;
            if (!reader.IsDBNull(2))
            {
                Title_key = reader.GetString(2);
            }
            string Description_key = string.Empty;
            if(!reader.IsDBNull(3))
            {
                Description_key = reader.GetString(3);
            }
            // Unlike the key columns, PARAMETER1 and PARAMETER2 are read without an IsDBNull
            // check, so each row is expected to hold both values.
            int param1 = reader.GetInt16(4);
            int param2 = reader.GetInt16(5);

            // The condition object comes from QuestProfile.AddCondition for this type string and
            // is then filled with the row values and the parent's UniqueID.
            QuestCondition q_c = QuestProfile.AddCondition(Type_string);
            q_c.SET_QuestCondition(ID, parentQuest.UniqueID, Type_string, parentQuest, Title_key, Description_key, param1, param2);
            ret.Add(q_c);
        }

        // Clean up the reader.
        reader.Close();
        reader = null;
      
        return ret;
    }

    public static List<Quest> GetAllStartingNonLevelsMenuQuestList(string LevelsQuest)
    {
        List<Quest> ret;
        DBReader database = new DBReader();
        ret = database._GetAllStartingNonLevelsMenuQuestList(LevelsQuest);
        database.closeDB();
        return ret;
    }

    protected virtual List<Quest> _GetAllStartingNonLevelsMenuQuestList(string LEVELSQUEST)
    {
        // Selects root quests (no QUESTPARENT) of any type other than the given levels-quest type,
        // which is bound as a parameter instead of spliced into the text.
        string command = "SELECT * FROM QUEST WHERE TYPE != @levelsQuest AND QUESTPARENT is null";
        dbcmd.Parameters.Clear();
        AddParameter("@levelsQuest", LEVELSQUEST);
        // With in-app purchases disabled, quests of the subclass's market type are excluded as
        // well.
        if (IAPManager_Template.i.UseIAP == false)
        {
            command += " AND TYPE != @marketQuest";
            AddParameter("@marketQuest", Market_Quest);
        }
        dbcmd.CommandText = command;
        IDataReader reader = dbcmd.ExecuteReader();

        List<Quest> ret = new List<Quest>();

        while (reader.Read())
        {
            int ID = reader.GetInt16(0);
            string Type_string = reader.GetString(1);
            int parentQuestID = 0;
            if (!reader.IsDBNull(2))
            {
                parentQuestID = reader.GetInt16(2);
            }
            string Title_key = string.Empty;
            if (!reader.IsDBNull(3))
            {
                Title_key = reader.GetString(3);
            }
            string Description_key = string.Empty;
            if (!reader.IsDBNull(4))
            {
                Description_key = reader.GetString(4);
            }
            int parentLevelTile_ID = 0;
            if (!reader.IsDBNull(5))
            {
                parentLevelTile_ID = reader.GetInt16(5);
            }
            int parentLevel_ID = 0;
            if (!reader.IsDBNull(6))
            {
                parentLevel_ID = reader.GetInt16(6);
            }

            Quest q = new Quest(ID, Type_string, parentQuestID, Title_key, Description_key, parentLevelTile_ID, parentLevel_ID);
            q.UniqueID = QuestManager_Template.GenerateUniqueID(q);
            ret.Add(q);
        }

        // Clean up the reader.
        reader.Close();
        reader = null;
        // Cleared before the conditions queries run on the same command, since those queries add
        // no parameters of their own.
        dbcmd.Parameters.Clear();

        for(int i = 0; i < ret.Count; i++)
        {
            ret[i]._DefineQuestConditions(_GetAllConditionsOnQuest(ret[i].ID, ret[i]));
        }
        return ret;
    }

    public static List<Quest> GetNextNonLevelsMenuQuestList(Quest quest, string LevelsQuest)
    {
        List<Quest> ret;
        DBReader database = new DBReader();
        ret = database._GetNextNonLevelsMenuQuestList(quest, LevelsQuest);
        database.closeDB();
        return ret;
    }

    protected virtual List<Quest> _GetNextNonLevelsMenuQuestList(Quest quest, string LEVELSQUEST)
    {
        // Selects the children of the given quest that are not levels quests; quest must not be
        // null, since its ID is read here.
        string command = "SELECT * FROM QUEST WHERE TYPE != @levelsQuest AND QUESTPARENT = " + quest.ID;
        dbcmd.Parameters.Clear();
        AddParameter("@levelsQuest", LEVELSQUEST);

        dbcmd.CommandText = command;
        IDataReader reader = dbcmd.ExecuteReader();

        List<Quest> ret = new List<Quest>();

        // Get the content of the query for each element.
        while (reader.Read())
        {
            int ID = reader.GetInt16(0);
            string Type_string = reader.GetString(1);
            int parentQuestID = 0;
            if (!reader.IsDBNull(2))
            {
                parentQuestID = reader.GetInt16(2);
            }
            string Title_key = string.Empty;
            if (!reader.IsDBNull(3))
            {
                Title_key = reader.GetString(3);
            }
            string Description_key = string.Empty;
            if (!reader.IsDBNull(4))
            {
                Description_key = reader.GetString(4);
            }
            int parentLevelTile_ID = 0;
            if (!reader.IsDBNull(5))
            {
                parentLevelTile_ID = reader.GetInt16(5);
            }
            int parentLevel_ID = 0;
            if (!reader.IsDBNull(6))
            {
                parentLevel_ID = reader.GetInt16(6);
            }

            Quest q = new Quest(ID, Type_string, parentQuestID, Title_key, Description_key, parentLevelTile_ID, parentLevel_ID);
            q.UniqueID = QuestManager_Template.GenerateUniqueID(q);
            ret.Add(q);
        }

        // Clean up the reader.
        reader.Close();
        reader = null;
        dbcmd.Parameters.Clear();

        for (int i = 0; i < ret.Count; i++)
        {
            ret[i]._DefineQuestConditions(_GetAllConditionsOnQuest(ret[i].ID, ret[i]));
        }
        return ret;
    }

    public static int[] GetRelativeLevelAndTile(int levelID) {
        int[] ret;
        DBReader database = new DBReader();
        ret = database._GetRelativeLevelAndTile(levelID);
        database.closeDB();
        return ret;
    }

    protected virtual int[] _GetRelativeLevelAndTile(int levelID)
    {
        // Returns one aggregate row: the level's 1-based position counted from the lowest ID in
        // its tile, the tile ID, and the tile's level count. For tile 3 holding IDs 21 to 30,
        // level 24 gives {4, 3, 10}; the position assumes a tile's IDs are contiguous.
        string command = "SELECT " + levelID + " - MIN(ID) + 1, PARENTLEVEL, COUNT(1) " +
            "FROM LEVELPARAMETERS WHERE PARENTLEVEL = (SELECT PARENTLEVEL FROM LEVELPARAMETERS WHERE ID = " + levelID + ")";

        dbcmd.CommandText = command;
        IDataReader reader = dbcmd.ExecuteReader();

        int[] values = new int[3];
        values[0] = 0;
        values[1] = 0;
        values[2] = 0;

        // An unknown levelID makes the subquery NULL, so no rows match and the aggregate row holds
        // NULL, NULL and 0, which come back as {0, 0, 0}.
        if (reader.Read())
        {
            if (!reader.IsDBNull(0)) { values[0] = reader.GetInt16(0); }
            if (!reader.IsDBNull(1)) { values[1] = reader.GetInt16(1); }
            if (!reader.IsDBNull(2)) { values[2] = reader.GetInt16(2); }
        }

        // Clean up the reader.
        reader.Close();
        reader = null;

        return values;
    }
}
