/*
 * On a non-host peer, marks every ISetEnemy component under this object as enemy at start, and
 * turns on the shooting UI of a UnitUiSpawner that leaves the trigger past the wall.
 */
using UnityEngine;

public class IndesctructableWall : MonoBehaviour {
    void Start(){
        if(!ConnectionController.getInstance().isHost()){
            ISetEnemy[] iSetEnemies = GetComponentsInChildren<ISetEnemy>(true);
            foreach(ISetEnemy ene in iSetEnemies){
                ene.SetAsEnemy();
            }
        }
    }
    void OnTriggerExit2D(Collider2D collision) {
        UnitUiSpawner activationPoint = collision.gameObject.GetComponent<UnitUiSpawner>();
        
        // Only exits to the right of the wall count; leaving toward the left does nothing.
        if(activationPoint != null &&
            collision.gameObject.gameObject.transform.position.x > gameObject.transform.position.x){
            activationPoint.ActivateShootUI(true);
        }
    }
}
