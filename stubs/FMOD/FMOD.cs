// Stand-in for the FMOD audio engine and its engine integration (FMOD.Studio, FMODUnity). FMOD is an
// audio engine and a device: nothing is heard. This plain stand-in keeps the state that the scripts
// set and read (event instances and their volume, pause and parameters; buses; global parameters;
// emitters; one-shots) so that the start can show it. Own code, written from the game's calls.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    internal sealed class EventState
    {
        public string path;
        public bool playing, paused, released;
        public float volume = 1;
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
    }

    /// <summary>A handle: copies share one instance; the default handle is not valid and does nothing.</summary>
    public struct EventInstance
    {
        internal EventState state;
        public void start() { if (state != null) state.playing = true; }
        public void stop(STOP_MODE mode) { if (state != null) state.playing = false; }
        public void setVolume(float volume) { if (state != null) state.volume = volume; }
        public void getVolume(out float volume) => volume = state?.volume ?? 0;
        public void setPaused(bool paused) { if (state != null) state.paused = paused; }
        public void setParameterByName(string name, float value) { if (state != null) state.parameters[name] = value; }
        public bool isValid() => state != null && !state.released;
        /// <summary>Frees the instance (the game stops it first); copies of the handle are no longer valid.</summary>
        public void release() { if (state != null) FMODUnity.RuntimeManager.Release(state); }
    }

    internal sealed class BusState
    {
        public float volume = 1;
        public bool paused;
    }

    public struct Bus
    {
        internal BusState state;
        public void setVolume(float volume) { if (state != null) state.volume = volume; }
        public void setPaused(bool paused) { if (state != null) state.paused = paused; }
    }

    public struct System
    {
        public void setParameterByName(string name, float value) => FMODUnity.RuntimeManager.globalParameters[name] = value;
    }
}

namespace FMODUnity
{
    using FMOD.Studio;

    [global::System.Serializable]
    public struct EventReference
    {
        public string Path;
        public override string ToString() => Path;
    }

    public static class RuntimeManager
    {
        static readonly List<EventState> instances = new List<EventState>();
        static readonly Dictionary<string, BusState> buses = new Dictionary<string, BusState>();
        internal static readonly Dictionary<string, float> globalParameters = new Dictionary<string, float>();
        static readonly List<string> oneShots = new List<string>();

        public static FMOD.Studio.System StudioSystem => new FMOD.Studio.System();

        public static EventInstance CreateInstance(EventReference reference)
        {
            EventState state = new EventState { path = reference.Path };
            instances.Add(state);
            return new EventInstance { state = state };
        }

        internal static void Release(EventState state)
        {
            state.released = true;
            instances.Remove(state);
        }

        public static void PlayOneShot(EventReference reference, Vector3 position) => oneShots.Add(reference.Path);

        public static Bus GetBus(string path)
        {
            if (!buses.TryGetValue(path, out BusState state)) buses[path] = state = new BusState();
            return new Bus { state = state };
        }

        /// <summary>What plays: buses, started events with their volumes, global parameters, one-shots since the last call.</summary>
        public static string Describe()
        {
            StringBuilder text = new StringBuilder();
            string F(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);
            foreach (KeyValuePair<string, BusState> bus in buses)
                text.AppendLine($"  {bus.Key} volume {F(bus.Value.volume)}{(bus.Value.paused ? " paused" : "")}");
            foreach (EventState e in instances.Where(i => i.playing))
                text.AppendLine($"  {e.path} playing volume {F(e.volume)}{(e.paused ? " paused" : "")}" +
                    string.Concat(e.parameters.Select(p => $" {p.Key}={F(p.Value)}")));
            foreach (KeyValuePair<string, float> p in globalParameters) text.AppendLine($"  parameter {p.Key}={F(p.Value)}");
            foreach (IGrouping<string, string> shot in oneShots.GroupBy(s => s)) text.AppendLine($"  one-shot {shot.Key} x{shot.Count()}");
            oneShots.Clear();
            return text.ToString();
        }
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        public EventReference EventReference;
        public EventInstance EventInstance { get; private set; }
        public bool IsActive { get; private set; }

        public void Play()
        {
            if (!EventInstance.isValid() || EventInstance.state.path != EventReference.Path) EventInstance = RuntimeManager.CreateInstance(EventReference);
            EventInstance.start();
            IsActive = true;
        }

        public void Stop()
        {
            EventInstance.stop(STOP_MODE.ALLOWFADEOUT);
            IsActive = false;
        }
    }
}
