using System;
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// One handler for each row of the upgrade list, made from its TDUpgradeItems row.
    /// </summary>
    public class UpgradeHandlerMgr : TSingleton<UpgradeHandlerMgr>
    {
        private List<UpgradeHandler> m_Handlers = new List<UpgradeHandler>();

        public List<UpgradeHandler> handlers
        {
            get { return m_Handlers; }
        }

        /// <summary>
        /// The ball row clicked last.
        /// </summary>
        public int GetLastBtnClick { get; set; }

        public void InitHandlers()
        {
            m_Handlers.Clear();
            foreach (TDUpgradeItems conf in TDUpgradeItemsTable.dataList)
            {
                UpgradeHandler handler = (UpgradeHandler)Activator.CreateInstance(Type.GetType(typeof(UpgradeHandler).Namespace + "." + conf.handler));
                handler.SetInfo(conf);
                m_Handlers.Add(handler);
            }
        }

        /// <summary>
        /// A free level-up is allowed for a ball that is unlocked.
        /// </summary>
        public bool CanFreeLevelUp(int id)
        {
            return DataClassHandler<GameData>.data.gardenData.GetItem(id) != null;
        }
    }
}
