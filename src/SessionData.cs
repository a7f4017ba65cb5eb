/*
 * Holds the player's coins and one-based level for a session, and keeps the level definition's
 * zero-based index in step with the level. The values can be loaded from PlayerPrefs and written
 * back to them. A positive start level instead clears the stored prefs and starts at that level.
 */
using UnityEngine;
using Utils;

public class SessionData
{
    int _coins;
    LevelDef _levelDef;

    public static SessionData instance;
    const string PREF_COINS = "coins";
    const string PREF_LEVEL = "level";
    private int _level = 1;
    private bool recordPrefs;
    public bool isStarting = true;

    public SessionData(int startLevel, GObjectDef[] enemies, bool recordPrefs)
    {
        this.recordPrefs = recordPrefs;
        _levelDef = new LevelDef(enemies);
        // A positive start level wins: prefs are wiped and loading is skipped. Zero or a negative
        // value falls back to level 1.
        if (startLevel > 0)
        {
            debug("DEV: using startLevel = " + startLevel + " (PlayerPrefs ignored)");
            // This assigns the parameter, not the field set above, so it only changes which branch
            // loads the values below; the setters still read the field.
            recordPrefs = false;
            debug("DEV: clear PlayerPrefs");
            PlayerPrefs.DeleteAll();
        }
        else
            startLevel = 1;
        if (recordPrefs)
        {
            _coins = PlayerPrefs.GetInt(PREF_COINS, 0);
            _level = PlayerPrefs.GetInt(PREF_LEVEL, 1);
            debug("using playerPrefs: coins=" + _coins + ", level=" + _level);
        }
        else {
            _coins = 0;
            _level = startLevel;
        }
        debug("start level = " + _level);
        _levelDef.levelIndex = _level - 1; // working with 0 based index
    }

    void debug(string msg) {
        // Stack index 2 makes the trace header name the method that called debug rather than debug
        // itself.
        Utils.Util.Trace(msg,2);
    }
    public LevelDef levelDef { get { return _levelDef; } }

    public int coins {
        get { return _coins; }
        // When recording is on, every assignment is written to PlayerPrefs at once.
        set {
            _coins = value;
            if (recordPrefs)
                PlayerPrefs.SetInt (PREF_COINS, value);
        }
    }

    public int level
    {
        get { return _level; }
        set 
		{ 
            _level = value;
            debug("set level to "+_level);
            _levelDef.levelIndex = _level-1;    // working with 0 based index
            // Assigning level 3, for example, stores 3 and sets the index to 2.
            if (recordPrefs)
                PlayerPrefs.SetInt(PREF_LEVEL, _level);
        }
    }

}
