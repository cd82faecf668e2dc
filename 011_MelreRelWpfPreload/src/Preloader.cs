/*
 * Creates and discards one object from each of several WPF libraries, which makes the runtime load
 * their assemblies and run their constructors.
 */
using MelreRel.Wpf.Extensions;
using MelreRel.Wpf.Styles;
using MelreRel.Wpf.Controls;
using MelreRel.Wpf.Common;
using Ac.WpfControls;
using static MelreRel.TreeListViewControl.TreeListViewCustom;
using static MelreRel.HelpWindow.ToolTipModlessWindow;

namespace MelreRel.Wpf.Preload
{
    public static class Preloader
    {
        /// <summary>
        /// The locals are never read, so only the constructor calls matter; each further call just
        /// builds new throwaway objects.
        /// </summary>
        public static void Load()
        {
            // MelreRel.Wpf.Extensions
            var wpfStylesPreload = new MelreRel.Wpf.Extensions.WpfStylesPreload();
            // MelreRel.Wpf.Styles
            var wpfStyles = new MelreRel.Wpf.Styles.WpfStylesPreload();
            // MelreRel.Wpf.Controls
            var converterPreload = new MelreRel.Wpf.Controls.Preload();
            // MelreRel.Wpf.Common
            var commonPreload = new MelreRel.Wpf.Common.Preload();
            // Ac.WpfControls
            var iud = new IntegerUpDown();

            var tcb = new TextChangedBehavior();
            var hi = new HelpItem();


            // Discarded at once; this only pulls in the Microsoft.Xaml.Behaviors assembly.
            _ = new Microsoft.Xaml.Behaviors.Media.PlaySoundAction();
        }
    }
}
