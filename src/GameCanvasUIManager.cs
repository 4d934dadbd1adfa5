using RTLTMPro;
using UnityEngine;

/// <summary>
/// Holds the objects of the game canvas that the managers reach through Instance: the energy and
/// spawner labels, the trash and the spawner button, the merge and fire slot areas with their slot
/// images (same child order) and the parent of spawned enemies.
/// </summary>
public class GameCanvasUIManager : MonoBehaviour
{
    public static GameCanvasUIManager Instance;

    public GameObject gameCanvas;
    public RTLTextMeshPro energyAmountText;
    public RTLTextMeshPro towerSpawnerCostText;
    public RTLTextMeshPro towerSpawnerLevelText;
    public GameObject trashGameObject;
    public GameObject towerSpawnerButton;
    public Transform mergeArea;
    public Transform fireArea;
    public Transform mergeAreaImage;
    public Transform fireAreaImage;
    public Transform enemiesParent;

    private void Awake()
    {
        if (!Instance)
        {
            Instance = this;
        }
    }
}
