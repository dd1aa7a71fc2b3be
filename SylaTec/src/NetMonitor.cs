/*
 * Polls a network checker every three seconds and raises OnNetworkChangedAction with the current
 * availability whenever the checker reports a change. On Windows, a ping-based checker is used and
 * its loop is started through LordeMex.Task.CreateTask. Elsewhere, Unity's reachability checker is
 * used. Awake creates the checker before Start records the baseline.
 */
using System;
using UnityEngine;

namespace SylaTec
{
    public class NetMonitor : MonoSingleton<NetMonitor>
    {
        private float _countTime;
        private float _interalTime = 3f;
        private INetworkChecker _checker;

        /// <summary>
        /// bool--网络是否可用
        /// </summary>
        public event Action<bool> OnNetworkChangedAction;

        /// <summary>
        /// 网络是否通畅
        /// </summary>
        public bool HasNetwork => _checker?.HasNetwork() ?? true;

        void Awake()
        {
            if (PlatformUtility.IsWindows)
            {
                _checker = new PingNetChecker();
                LordeMex.Task.CreateTask((_checker as PingNetChecker).CheckNetStatus(), true);
            }
            else
                _checker = new AndroidNetChecker();
        }

        void Start()
        {
            _checker.Record();
        }

        void Update()
        {
            _countTime += Time.deltaTime;
            if (_countTime >= _interalTime)
            {
                _countTime = 0;
                // HasChanged re-records on a difference, so one change fires the event once.
                if (_checker.HasChanged())
                {
                    var hasNetwork = _checker.HasNetwork();
                    LogHelper.Log("网络变更，当前网络：" + (hasNetwork ? "可用" : "不可用"));
                    OnNetworkChangedAction?.Invoke(hasNetwork);
                }
            }
        }
    }
}
