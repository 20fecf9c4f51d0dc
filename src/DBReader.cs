/*
 * The game's reader of the levels database (DB_FILENAME, copied by DBReader_Template from the
 * streaming assets). A level's word is read from the WORD_XX column of the selected language.
 */
using System.Data;

public class DBReader : DBReader_Template
{
    protected override string DB_FILENAME
    {
        get { return "Levels.db"; }
    }

    protected override string Market_Quest
    {
        get { return "MARKETQUEST"; }
    }

    /// <summary>
    /// The column name is "WORD_" plus the first short code of the selected language; both queries
    /// use it, so changing the language changes which word a level gets and which levels are
    /// counted.
    /// </summary>
    string WordColumn
    {
        get { return "WORD_" + Localization.LanguageShortCodes(Localization.SelectedLanguage)[0]; }
    }

    /// <summary>
    /// Each static helper makes its own reader, runs one query and closes it with closeDB, so a
    /// caller holds no connection between calls.
    /// </summary>
    public static LevelParameters GetLevelParameters(int id)
    {
        LevelParameters ret;
        DBReader database = new DBReader();
        ret = database._GetLevelParameters(id);
        database.closeDB();
        return ret;
    }

    public static int GetNumberOfLevelParameters()
    {
        int ret;
        DBReader database = new DBReader();
        ret = database._GetNumberOfLevelParameters();
        database.closeDB();
        return ret;
    }

    protected override LevelParameters _GetLevelParameters(int id)
    {
        dbcmd.Parameters.Clear();
        IDbDataParameter parameter = dbcmd.CreateParameter();
        parameter.ParameterName = "@id";
        parameter.Value = id;
        dbcmd.Parameters.Add(parameter);
        // The id is passed as the @id parameter, but a column name cannot be a parameter, so
        // WordColumn is joined into the text.
        dbcmd.CommandText = "SELECT ID, SCENENAME, PARENTLEVEL, " + WordColumn + ", IMAGE1, IMAGE2, FREECHARS, RANDOMCHARS" +
            " FROM LEVELPARAMETERS WHERE ID = @id";
        IDataReader reader = dbcmd.ExecuteReader();

        LevelParameters ret = null;
        // No row for the id leaves ret null. A NULL word becomes an empty string, and the indexes
        // follow the order of the SELECT list.
        if (reader.Read())
        {
            ret = new LevelParameters(reader.GetInt32(0), reader.GetString(1), reader.GetInt32(2),
                reader.IsDBNull(3) ? string.Empty : reader.GetString(3), reader.GetString(4), reader.GetString(5),
                reader.GetInt32(6), reader.GetInt32(7));
        }

        reader.Close();
        // Clearing again keeps @id from staying on the shared command for the next query.
        dbcmd.Parameters.Clear();
        return ret;
    }

    int _GetNumberOfLevelParameters()
    {
        string word = WordColumn;
        // Only levels whose word in this language is neither NULL nor empty are counted.
        dbcmd.CommandText = "SELECT COUNT(1) FROM LEVELPARAMETERS WHERE " + word + " IS NOT NULL AND " + word + " != ''";
        IDataReader reader = dbcmd.ExecuteReader();

        int count = 0;
        if (reader.Read())
            count = reader.GetInt32(0);

        reader.Close();
        return count;
    }
}
