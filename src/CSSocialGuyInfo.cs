/*
 * Data holder for a social contact: id, name, score, icon URL and status flags. Assigning the
 * profile texture also marks the icon as received and raises OnIconRetrived.
 */
using UnityEngine;

public class CSSocialGuyInfo
{
    /// <summary>
    /// Text fields start empty rather than null, so callers can read them before any value is set.
    /// </summary>
    protected string mName = string.Empty;
    protected string mID = string.Empty;
    protected Texture2D mProfileTex;
    protected float mScore;
    protected bool mIsInGame;
    protected string mIconUrl = string.Empty;
    protected bool mIsGetIcon;
    protected bool mIsInvited;

    public CSSocialGuyInfo()
    { }

    public CSSocialGuyInfo(string id, string name)
    {
        mID = id;
        mName = name;
    }

    public delegate void EventOnIconRetrived(Texture2D icon);
    public event EventOnIconRetrived OnIconRetrived;

    public string Name
    {
        get { return mName; }
        set { mName = value; }
    }

    public string ID
    {
        get { return mID; }
        set { mID = value; }
    }

    public Texture2D ProfileTex
    {
        get { return mProfileTex; }
        set 
        { 
            // Any assignment, including null, sets mIsGetIcon and passes the new value to
            // subscribers. The event is skipped when no handler is attached.
            mProfileTex = value;
            mIsGetIcon = true;
            if (OnIconRetrived != null)
            {
                OnIconRetrived(mProfileTex);
            }
        }
    }

    public float Score
    {
        get { return mScore; }
        set { mScore = value; }
    }

    public bool IsInGame
    {
        get { return mIsInGame; }
        set { mIsInGame = value; }
    }

    public string IconUrl
    {
        get { return mIconUrl; }
        set { mIconUrl = value; }
    }

    public bool IsGetIcon
    {
        get { return mIsGetIcon; }
        set { mIsGetIcon = value; }
    }

    public bool IsInvited
    {
        get { return mIsInvited; }
        set { mIsInvited = value; }
    }

    private bool mRetrived;
    public bool Retrived
    {
        get { return mRetrived; }
        set { mRetrived = value; }
    }
}
