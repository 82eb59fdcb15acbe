/*
 * On death, the machine reports its destruction to the multiplayer game controller first and then
 * sets its animator to the destroyed state; the other callbacks do nothing.
 */
using System;
using UnityEngine;

public class MultiplayerDestroyableMachineController : MonoBehaviour, Dieable, ISetEnemy
{
  [SerializeField]
  Animator animator;

  bool isEnemy;

  public void onDie(Boolean showAnimation = true)
  {
    MultiplayerGameController.GetInstance().machineDestroyed();

    animator.SetBool("destroyed", true);
  }

  public void onDieFinal()
  {

  }

  public void SetAsEnemy()
  {
    isEnemy = true;
  }

  public void spawnAnimEnd()
  {

  }
}
