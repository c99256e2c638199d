/*
 * Base class for the upgrade item handlers. SetInfo stores the item's TDUpgradeItems config, which
 * itemConf returns and subclasses read as m_Conf. The three virtual hooks do nothing here, so a
 * subclass overrides only the ones it needs.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Qarth;
using SydaTia.Game;

namespace SydaTia.Game
{
    public class UpgradeHandler
    {
        protected TDUpgradeItems m_Conf;
        protected BigInteger m_UpgradeCost;

        public UpgradeHandler()
        {

        }

        public TDUpgradeItems itemConf
        {
            get
            {
                return m_Conf;
            }
        }

        public void SetInfo(TDUpgradeItems conf)
        {
            m_Conf = conf;
        }

        public virtual void InitAsNewPlayer()
        {
            
        }

        public virtual void InitValue()
        {
            
        }

        public virtual void OnUpgradeClick(int index)
        {
            
        }
    }
}
