using System;
using System.Collections;
using System.Drawing;

namespace clicktoapp
{
    /**
     * Base of an action that the program offers for the selected text.
    **/
    [Serializable]
    public abstract class ClickAction
    {
        public string Name { get; set; }

        // The image of the action's menu item
        public abstract Image GetImage();

        // The image of the small window that opens the menu
        public abstract Image GetImageSatellite();

        // The menu item's text for the content, or "" when the action does not apply to it
        public abstract string Preview(ActionContent currentContent, ArrayList history, out string toolTipDescription);

        public abstract bool IsInstallable(out string msg);

        public abstract bool Init(ActionContent currentContent, ArrayList history, out string msg);

        public abstract bool Start(ActionContent currentContent, ArrayList history, out string msg);
    }
}
