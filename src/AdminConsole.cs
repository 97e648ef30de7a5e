/*
 * Debug console fields that write typed integers straight into the game's shared state. Each
 * handler parses its own field. A valid number becomes the static money or insect count, or is
 * passed to the referenced Timer as seconds.
 */
using TMPro;
using UnityEngine;

public class AdminConsole : MonoBehaviour
{
   [SerializeField] private TMP_InputField Money;
   [SerializeField] private TMP_InputField Insects;
   [SerializeField] private TMP_InputField Timer;

   private int money;
   private int insects;
   private int timer;

   [SerializeField] private Timer timerExample;

   public void MoneyInput()
   {
      int input = 0;
      if (int.TryParse(Money.text, out input))
      {
         MoneyCount.count = input;
      }
      else
      {
         // Clearing the field marks the entry as rejected, and the current value stays unchanged.
         Money.text = string.Empty;
      }
   }

   public void InsectInput()
   {
      int input = 0;
      if (int.TryParse(Insects.text, out input))
      {
         InsectsCount.count = input;
      }
      else
      {
         Insects.text = string.Empty;
      }
   }

   public void TimerInput()
   {
      int input = 0;
      if (int.TryParse(Timer.text, out input))
      {
         timerExample.SetTimerSecond(input);
      }
      else
      {
         Timer.text = string.Empty;
      }
   }
 
}
