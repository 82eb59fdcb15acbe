/*
 * Serializable record of a base: a per-slot content array plus layout and skin ids held as ProInt,
 * which are resolved to assets through BaseSettings.
 */
using System;

[Serializable]
public class CloneBase
{
    public int[] SlotContent{get;private set;}
    ProInt layout = new ProInt(0);
    ProInt skin = new ProInt(0);

    public CloneBase(int[] slotContent, int layout, int skin)
    {
        // Keeps the caller's array reference rather than a copy.
        SlotContent = slotContent;
        this.layout.setValue(layout);
        this.skin.setValue(skin);
    }

    public BaseLayout getLayout()
    {
        // An unknown layout id resolves to the first layout in the settings.
        return BaseSettings.getSettings().getLayout(layout.getValue());
    }

    public BaseSkin getSkin()
    {
        return BaseSettings.getSettings().getSkin(skin.getValue());
    }
}
