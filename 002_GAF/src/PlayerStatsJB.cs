/*
 * Holds one run's money state. Assigning killMoney sends the difference to the "money" mission
 * counter (500 to 800 sends 300), then writes the new total to the HUD text.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerStatsJB {

    public int cashThisRun;
    long _killMoney;
    public long killMoney{
        get{return _killMoney;}
        set{
            float diff = value - _killMoney;
            MissionMaster2.Increment("money", diff);
            _killMoney = value;
            UI.Get<tk2dTextMesh>("hud_cashThisRun").text = UI.spacify(value);
        }
    }
    

    public bool doubleMoney;
    public bool hadGummyAd = false;

    public List<SpecialEvent> specialEvents = new List<SpecialEvent>();

    
}
