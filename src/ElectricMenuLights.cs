/*
 * Controls the menu machine's light bulbs, a flashing special light, a gear sound emitter and a
 * fire spawned on the bad ending. Outside code switches bulbs on by a 1-based index. An index past
 * the array instead flashes the special light at intensity 5, which Update drains toward zero at
 * speed per second. When energy stops rising, Update clears the bulbs if the third is lit and
 * stops the gear sound.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class ElectricMenuLights : MonoBehaviour
{
    [SerializeField] private Transform[] LightBulbs;
    [SerializeField] private Transform SpecialLight;
    private UnityEngine.Rendering.Universal.Light2D SpecialLightComp;

    [SerializeField] private float speed;
    private bool IsSpecialLightIntensityChanges;

    [SerializeField] private Transform ShesternyaPos;
    private FMODUnity.StudioEventEmitter emitter;

    [SerializeField] private FirePrefabReference firePrefab;
    private GameObject FirePrefab;
    private GameObject Fire;
    [SerializeField] private Vector2 FireScale;
    private void Start()
    {
        Timer.OnBadEnd.AddListener(BadEnd);

        SpecialLightComp = SpecialLight.GetComponent<UnityEngine.Rendering.Universal.Light2D>();
        // Uses the unregistered binding, so this script's OnDestroy is what stops the sound.
        emitter = AudioManager.Instance.InitializeEventEmmiterS(FMODEvents.instance.Shesternya, ShesternyaPos.gameObject);
    }
  

    private void OnEnable()
    {
    }
    private void OnDestroy()
    {
        emitter.Stop();
    }
    public void ActiveLightBulbs(int index) 
    {
        // The index must be at least 1. With three bulbs, 3 lights LightBulbs[2] and 4 triggers
        // the special light.
        if (index <= LightBulbs.Length)
        {
            LightBulbs[index - 1].gameObject.SetActive(true);
        }
        if (index > LightBulbs.Length)
        {

            SpecialLightComp.intensity = 5;
            SpecialLight.gameObject.SetActive(true);
            IsSpecialLightIntensityChanges = true;
        }
    }

    public void DeactiveLightBulbs() 
    {
        IsSpecialLightIntensityChanges = false;
        foreach (Transform obj in LightBulbs) 
        {
            obj.gameObject.SetActive(false);
        }
        SpecialLight.gameObject.SetActive(false) ;
    }

    private void Update()
    {
        // Needs at least three bulbs, because it reads LightBulbs[2].
        if (!EnergyCount.IsEnergyIncreasing && LightBulbs[2].gameObject.activeSelf) 
        {
            DeactiveLightBulbs();
        }
        if (!EnergyCount.IsEnergyIncreasing)
        {
            if (emitter != null)
            {
                // Above 999999 energy, the sound is left playing.
                if (emitter.IsActive && EnergyCount.Count <= 999999)
                {
                    emitter.Stop();
                }

            }
        }
        if (IsSpecialLightIntensityChanges)
        {
            SpecialLightComp.intensity -= Time.deltaTime * speed;
        }
        // Stops the drain at zero and caps the intensity at 5.
        SpecialLightComp.intensity = Mathf.Clamp(SpecialLightComp.intensity, 0, 5);
    }

    /// <summary>
    /// State 1 plays the gear sound, and any other value stops it.
    /// </summary>
    public void Emitter(int State) 
    {
        if (State == 1)
        {
            emitter.Play();
        }
        else 
        {
            emitter.Stop();
        }
    }

    /// <summary>
    /// Runs on the timer's bad-ending event. It spawns the shared fire prefab at this object's
    /// position and scales it by FireScale.
    /// </summary>
    private void BadEnd() 
    {
        FirePrefab = firePrefab.FirePrefab;

        Fire = Instantiate(FirePrefab, transform.position, Quaternion.identity);
        Fire.transform.localScale = FireScale;
        Fire.gameObject.SetActive(true);
    }

} 
