using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace App.Background
{
    /// <summary>
    /// The state this device keeps while the online test is open: actions run on a timer (the progress sync)
    /// and data providers whose data goes out with the client info of every request, each under its key.
    /// </summary>
    class DeviceState
    {
        const int SyncInterval = 30000;

        static DeviceState instance;

        readonly Dictionary<string, Func<Dictionary<string, object>>> providers = new Dictionary<string, Func<Dictionary<string, object>>>();
        readonly Dictionary<string, Action> actions = new Dictionary<string, Action>();
        readonly Timer timer = new Timer { Interval = SyncInterval };
        bool active;

        DeviceState()
        {
            timer.Tick += (sender, e) =>
            {
                foreach (var action in actions.Values.ToList())
                {
                    action();
                }
            };
        }

        public static DeviceState GetInstance()
        {
            if (instance == null)
            {
                instance = new DeviceState();
            }
            return instance;
        }

        public void Refresh()
        {
            timer.Enabled = active && actions.Count > 0;
        }

        public void SetProvider(string key, Func<Dictionary<string, object>> provider)
        {
            providers[key] = provider;
        }

        public void SetAction(string key, Action action)
        {
            actions[key] = action;
            Refresh();
        }

        public void Remove(string key)
        {
            providers.Remove(key);
            actions.Remove(key);
            Refresh();
        }

        public void SetActive(bool active)
        {
            this.active = active;
            Refresh();
        }

        internal Dictionary<string, object> Collect()
        {
            var data = new Dictionary<string, object>();
            foreach (var pair in providers.ToList())
            {
                data[pair.Key] = pair.Value();
            }
            return data;
        }
    }
}
