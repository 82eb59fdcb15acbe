/*
 * Serializable record of a player's nickname, rating, clone base, cloning-machine level and
 * per-unit levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class mPlayer {

    private string nickname;
    private Dictionary<int, int> unitLevels;
    private int rating;

    public mPlayer(string nickname, CloneBase cBase, Dictionary<int, int> unitLevels, int rating, int cloningMachineLevel) {
        this.nickname = nickname;
        CBase = cBase;
        CloningMachineLevel = cloningMachineLevel;
        // The passed dictionary is stored by reference, so setUnitLevel also changes the caller's
        // dictionary.
        this.unitLevels = unitLevels;
        this.rating = rating;
    }

    public CloneBase CBase { get; private set; }
    public int CloningMachineLevel { get; private set; }

    public int getUnitLevel(int unitId) {
        // Units missing from the dictionary report level 0.
        if (!unitLevels.ContainsKey(unitId)) {
            return 0;
        }
        return unitLevels[unitId];
    }

    public void setUnitLevel(int unitId, int lvl) {
        // Adds the unit if it is absent, otherwise overwrites its level.
        unitLevels[unitId] = lvl;
    }

    public string getNickname() {
        return nickname;
    }

    public int getRating() {
        return rating;
    }
}
