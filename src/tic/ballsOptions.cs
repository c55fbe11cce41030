/*
 * Defines the mod's options screen, with checkboxes for invincibility and for disabling modcharts,
 * exposed through static configurables that the plugin reads.
 */
using UnityEngine;
using RWF;

using Menu.Remix.MixedUI;


namespace tic
{
    internal class ballsOptions : OptionInterface
    {
        /// <summary>
        /// Both toggles default to false; the static fields stay null until an instance is
        /// constructed.
        /// </summary>
        public ballsOptions()
        {
            invulny = this.config.Bind<bool>("NoDieBecauseYeah", false);
            boringMode = this.config.Bind<bool>("NoModChart", false);

        }

        public static Configurable<bool> invulny;
        public static Configurable<bool> boringMode;
        public override void Initialize()
        {
            // Each label shares its checkbox's bumpBehav so both highlight together, and the
            // invincibility label copies the red edge color.
            this.Tabs = new OpTab[] {
            new OpTab(this, "fuckin options idk")};

            OpCheckBox invulnyCheckBox = new OpCheckBox(invulny, new Vector2(45, 530));
            OpCheckBox boringModeCheckbox = new OpCheckBox(boringMode, new Vector2(45, 494));
            invulnyCheckBox.colorEdge = Color.red;
            this.Tabs[0].AddItems(new UIelement[]
            {
                invulnyCheckBox,
                    new OpLabel(81, 530, OptionInterface.Translate("Invincibility")) { bumpBehav = invulnyCheckBox.bumpBehav, color = invulnyCheckBox.colorEdge },

                boringModeCheckbox,
                    new OpLabel(81, 494, OptionInterface.Translate("boring mode (disables modcharts)")) { bumpBehav = boringModeCheckbox.bumpBehav },
            });
        }
    }
}
