using System.Runtime.InteropServices;

namespace ACTIVESKINLib
{
    //
    // Coclass interfaces: one per coclass, named after it, with the IID of its default interface,
    // as tlbimp emits them. `new Skin()` etc. creates the coclass named in CoClass.
    //

    [ComImport, Guid("750FC67C-0311-4391-9864-A2EFED49BD28"), CoClass(typeof(SkinClass))]
    public interface Skin : ISkin, _ISkinEvents_Event
    {
    }

    [ComImport, Guid("0DE7B785-523B-4F72-A1A7-82C522DE7ECA"), CoClass(typeof(SkinButtonClass))]
    public interface SkinButton : ISkinButton
    {
    }

    [ComImport, Guid("71FFA107-492E-4F12-98AE-92F33D558D15"), CoClass(typeof(SkinFormClass))]
    public interface SkinForm : ISkinForm
    {
    }

    [ComImport, Guid("AF69AF39-694C-4D15-A7A2-A7E0F2F4B0B9"), CoClass(typeof(SkinFrameClass))]
    public interface SkinFrame : ISkinFrame
    {
    }

    [ComImport, Guid("299B492B-04E3-4648-8A42-5E6E5E2DAA8E"), CoClass(typeof(SkinFreeFormClass))]
    public interface SkinFreeForm : ISkinFreeForm
    {
    }

    [ComImport, Guid("1F8BB9F7-EBA0-4AC5-8980-FB4E872BA057"), CoClass(typeof(SkinImageClass))]
    public interface SkinImage : ISkinImage
    {
    }

    [ComImport, Guid("4921908C-7090-4D37-A6B3-FC447F08378A"), CoClass(typeof(SkinLabelClass))]
    public interface SkinLabel : ISkinLabel
    {
    }

    [ComImport, Guid("4820CD81-5043-4C9C-9CBB-0AB5A1C6AEC8"), CoClass(typeof(SkinMiscControlsClass))]
    public interface SkinMiscControls : ISkinMiscControls
    {
    }

    [ComImport, Guid("AB239F28-F8AD-4C96-94D8-4611D553D269"), CoClass(typeof(SkinPlasmaClass))]
    public interface SkinPlasma : ISkinPlasma
    {
    }

    [ComImport, Guid("1DCF562C-3485-4BBC-8079-0AD4541529DF"), CoClass(typeof(SkinRadioClass))]
    public interface SkinRadio : ISkinRadio
    {
    }

    [ComImport, Guid("EFDDE869-6050-46BE-98A7-D81242B5A666"), CoClass(typeof(SkinScrollBarClass))]
    public interface SkinScrollBar : ISkinScrollBar
    {
    }

    [ComImport, Guid("8ED42B58-BDE7-4A08-BD2E-0B7B02159E90"), CoClass(typeof(SkinStaticClass))]
    public interface SkinStatic : ISkinStatic
    {
    }

    [ComImport, Guid("7A05A7E2-D1A7-4735-ABFE-F21C70AED084"), CoClass(typeof(SkinTabClass))]
    public interface SkinTab : ISkinTab
    {
    }

    /// <summary>
    /// The managed event interface of _ISkinEvents. It is declared without its event members:
    /// _ISkinEvents_EventProvider has add_X/remove_X methods that C# cannot take as event
    /// accessors, and nothing subscribes to these events.
    /// </summary>
    [ComVisible(false), ComEventInterface(typeof(_ISkinEvents), typeof(_ISkinEvents_EventProvider))]
    public interface _ISkinEvents_Event
    {
    }
}
