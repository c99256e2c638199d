/*
 * Adds a fixed set of named resources and the common sound resources to the ResHolder singleton
 * when the module wakes, then loads them all in one synchronous call. OnComAwake adds the names
 * first and calls HoldCommonAudio before LoadSync, so the sound names are part of that same load.
 */
using UnityEngine;
using Qarth;
using SydaTia.Game;
using Object = UnityEngine.Object;

namespace SydaTia.Game
{
    public class CommonResModule : AbstractModule
    {
        private string[] m_Shaders = { "ColorBlend", "WaterWave" };
        public CommonResModule()
        {

        }

        protected override void OnComAwake()
        {

            TSingleton<ResHolder>.S.AddRes("LTYPEB");
            TSingleton<ResHolder>.S.AddRes("Orbitron Bold");
            TSingleton<ResHolder>.S.AddRes("Orbitron Light");
            TSingleton<ResHolder>.S.AddRes("MyriadPro-Bold");
            HoldCommonAudio();

            // This runs last, so every name added above, the sounds included, has already been
            // added when the load runs.
            TSingleton<ResHolder>.S.loader.LoadSync();
        }

        private void HoldCommonAudio()
        {
            // The button click sound is stored only as SoundButton's default and is not added to
            // ResHolder here.
            SoundButton.defaultClickSound = TDConstTable.QueryString(ConstType.SOUND_BUTTON_CLICK);
            TSingleton<ResHolder>.S.AddRes(TDConstTable.QueryString(ConstType.SOUND_BENG));
            TSingleton<ResHolder>.S.AddRes(TDConstTable.QueryString(ConstType.SOUND_UI_CLICK));
            TSingleton<ResHolder>.S.AddRes(TDConstTable.QueryString(ConstType.SOUND_ENERGY_GET));
            TSingleton<ResHolder>.S.AddRes(TDConstTable.QueryString(ConstType.SOUND_BIG));
            TSingleton<ResHolder>.S.AddRes(TDConstTable.QueryString(ConstType.SOUND_SPEEDUP));
            TSingleton<ResHolder>.S.AddRes(TDConstTable.QueryString(ConstType.SOUND_FIRE));
            TSingleton<ResHolder>.S.AddRes(TDConstTable.QueryString(ConstType.SOUND_UNLOCK));
        }
    }
}
