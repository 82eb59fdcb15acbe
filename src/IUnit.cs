/*
 * Unit contract exposing id, rarity, icon, texts, base capacity, level and release flag; stats and
 * damage per second take a level argument.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IUnit
{
    int getIUnitId();
    UnityRarity getUnitRarity();
    Sprite getIUnitIcon();
    string getIUnitName();
    string getIUnitDescription();
    int getIUnitBaseCapacity();
    int getIUnitLevel();
    bool getIUnitReleased();
    List<UnitStat> getUnitStats(int level);
    AudioClip getBaseDeployAudio();
    float getDamagePerSecond(int level);
}
