/*
 * Pairs one lineup position with its mission and a lazily created event Caller.
 */
using UnityEngine;
using DG.Tweening;

public class MissionSlot2
{
    Caller _caller;
    public Mission2 mission;
    public Caller caller { get { if (_caller == null) _caller = new Caller(); return _caller; } }
}
