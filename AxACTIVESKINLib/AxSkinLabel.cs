/*
 * Wraps a COM label control as a Windows Forms control, holding its ISkinLabel interface and
 * forwarding each property to it. AxHost creates the control from the class id passed to the base
 * constructor, then calls AttachInterfaces, which sets the shared ocx field. Until that happens,
 * or if the cast there fails, ocx is null: Font falls back to the inherited value, while the other
 * properties throw InvalidActiveXStateException.
 */
namespace AxACTIVESKINLib
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    [DefaultProperty("Caption"), DesignTimeVisible(true), AxHost.ClsidAttribute("{5954ea75-9bfa-461a-bd34-cea3a861ff19}")]
    public class AxSkinLabel : AxHost
    {
        /// <summary>
        /// Null until AttachInterfaces succeeds; every accessor below checks it before calling into
        /// the control.
        /// </summary>
        private ACTIVESKINLib.ISkinLabel ocx;

        public AxSkinLabel() : base("5954ea75-9bfa-461a-bd34-cea3a861ff19")
        {
        }

        protected override void AttachInterfaces()
        {
            try
            {
                // Any failure in the cast is swallowed, leaving ocx null, so the failure surfaces
                // later as exceptions from the property accessors.
                this.ocx = (ACTIVESKINLib.ISkinLabel) this.GetOcx();
            }
            catch (Exception)
            {
            }
        }

        [ComAliasName("stdole.IFontDisp"), DispId(-512), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font Font
        {
            get
            {
                // PropsValid must also hold, because the control's own font is read only once the
                // host considers its properties usable.
                if ((this.ocx != null) && base.PropsValid())
                {
                    return AxHost.GetFontFromIFont(this.ocx.Font);
                }
                return base.Font;
            }
            set
            {
                // The base value is stored first, so the next get still returns this font while
                // ocx is null.
                base.Font = value;
                if (this.ocx != null)
                {
                    // The managed Font is converted to the COM font object the control expects.
                    this.ocx.Font = (stdole.IFontDisp) AxHost.GetIFontFromFont(value);
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(1)]
        public virtual ACTIVESKINLib.SkinLabelAlignment Alignment
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Alignment", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Alignment;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Alignment", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Alignment = value;
            }
        }

        [DispId(0), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string Caption
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Caption", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Caption;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Caption", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Caption = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(2)]
        public virtual bool CtlEnabled
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CtlEnabled", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Enabled;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CtlEnabled", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Enabled = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComAliasName("System.Int32"), Browsable(false), DispId(-515)]
        public virtual int hWnd
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("hWnd", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.hWnd;
            }
        }
    }
}
