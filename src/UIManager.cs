/*
 * Time-based input lock. Lock can only push the unlock time later, and Unlock ends the lock
 * immediately. EndTurn raises OnEndTurnCallEvent only when unlocked, then locks for
 * EndTurnCooldown seconds (2 by default) to block repeated calls.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UIManager : MonoSingleton<UIManager>
{
    public float EndTurnCooldown = 2;
    private DateTime _unlockTime = DateTime.Now;
    
    public bool Locked {
        get { return _unlockTime.CompareTo ( DateTime.Now ) > 0; }
    }

    public void Lock( float time = 0)
    {
        DateTime futureTime = DateTime.Now.AddSeconds( time );
        if( _unlockTime.CompareTo ( futureTime ) < 0 ) {
            _unlockTime = futureTime;
        }
    }

    public void Unlock()
    {
        _unlockTime = DateTime.Now;
    }

    public void EndTurn()
    {
        if( Locked == false)
        {
            Lock( EndTurnCooldown );
            Events.Instance.Raise( new OnEndTurnCallEvent() );
        }
    }
}
