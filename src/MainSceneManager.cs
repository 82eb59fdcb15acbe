/*
 * Static scene helpers built on Unity build indices.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainSceneManager {

    public static int getCurrentBuildIndex(){
        return SceneManager.GetActiveScene().buildIndex;
    }

    public static void goToShop(){
        // Only records the scene to return to; no scene is loaded here.
        ShopNavigator.from = MainSceneManager.getCurrentBuildIndex();
    }

    public static bool isBattleScene(int sceneIndex){
        // Build index 4 and every index from 6 up count as battle scenes, so 5 returns false and 6
        // returns true.
        if (sceneIndex == 4 || sceneIndex > 5)
        {
            return true;
        }
        return false;
    }

    public static void changeScene(int scene){
        SceneManager.LoadScene(scene);
    }
}
