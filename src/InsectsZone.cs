/*
 * Fades the scene in from black on start and keeps the insect field topped up. When the live count
 * falls to the starting count divided by divider, one pit spawn fires, and the static flag blocks
 * repeats until the count climbs back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InsectsZone : MonoBehaviour
{
    [SerializeField] CanvasGroup _BlackImage;
    [SerializeField] SpawnerInsects SpawnerInsects;

    public static bool IsInHome = true;
    public static bool IsOnSelling = false;

    private static bool IsInsectsSpawned;

    float InsectsCount;
    [SerializeField] float divider;

    private void Start()
    {
        IsInHome = true;
        IsOnSelling = false;
        IsInsectsSpawned = false;
        AppearScene(2);
        InsectsCount = SpawnerInsects.GetInsectsCount();
    }

    public void AppearScene(float time)
    {
        _BlackImage.gameObject.SetActive(true);
        _BlackImage.DOFade(0, time).OnComplete(() => _BlackImage.gameObject.SetActive(false));
    }

    private void Update()
    {
        // With 20 starting insects and divider 4, a spawn fires at 5 or fewer, and only while
        // IsInHome is true.
        if(IsInHome && SpawnerInsects.CurrentInsectsCount <= InsectsCount / divider && !IsInsectsSpawned){
            SpawnerInsects.SpawnPitInsects();
            IsInsectsSpawned = true;
        }
        // Re-arms once the count is at threshold plus one or above, as it is after each spawn.
        if(SpawnerInsects.CurrentInsectsCount >= InsectsCount / divider + 1)
        {
            IsInsectsSpawned = false;
        }
    }
}
