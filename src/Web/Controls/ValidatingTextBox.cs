/*
 * A TextBox that builds ASP.NET validators as its own children from its properties. The validation
 * settings can only change before child controls exist, and the Init handler creates them, so they
 * must be set before Init. The constructor applies per-type default settings registered through
 * SetDefaultProperties, base type first. At PreRender the page must be an
 * IClientResourceManagerHost so the defaulter script can be included. Render writes the box, its
 * validators and, when DefaultText is set, a script that applies the defaulter.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Privobex.Web.ClientResources;

namespace Privobex.Web.Controls
{
    public partial class ValidatingTextBox : TextBox
    {
        /// <summary>
        /// Static, so it is shared by every instance. It is keyed by the exact type a delegate was
        /// registered for.
        /// </summary>
        private static readonly Dictionary<Type, Delegate> setPropertiesDelegates = new Dictionary<Type, Delegate>();

        private bool required;
        private string validationExpression;
        private ValidationDataType type;
        private ServerValidateEventHandler serverValidate;
        private ValidatorDisplay validatorDisplay;
        private string validatorText;
        /// <summary>
        /// Set at the start of CreateChildControls. After that, every validation setter and the
        /// ServerValidate add and remove accessors throw.
        /// </summary>
        private bool childControlsCreated;

        public string DefaultText { get; set; }

        public string ValidatorText
        {
            get
            {
                return this.validatorText;
            }
            set
            {
                this.ValidateSetProp();

                this.validatorText = value;
            }
        }

        public ValidatorDisplay ValidatorDisplay
        {
            get
            {
                return this.validatorDisplay;
            }
            set
            {
                this.ValidateSetProp();

                this.validatorDisplay = value;
            }
        }

        public bool Required
        {
            get
            {
                return this.required;
            }
            set
            {
                this.ValidateSetProp();

                this.required = value;
            }
        }

        public string ValidationExpression
        {
            get
            {
                return this.validationExpression;
            }
            set
            {
                this.ValidateSetProp();

                this.validationExpression = value;
            }
        }

        public ValidationDataType Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.ValidateSetProp();

                this.type = value;
            }
        }

        public event ServerValidateEventHandler ServerValidate
        {
            add
            {
                this.ValidateSetProp();

                this.serverValidate += value;
            }
            remove
            {
                this.ValidateSetProp();

                this.serverValidate -= value;
            }
        }

        private void ValidateSetProp()
        {
            if (this.childControlsCreated)
                throw new InvalidOperationException("This property may only beset before Child Controls have been Created.");
        }

        public static void SetDefaultProperties<VTB>(Action<VTB> setPropertiesDelegate)
            where VTB : ValidatingTextBox
        {
            if (setPropertiesDelegate == null)
                throw new ArgumentNullException("setPropertiesDelegate");

            // Dictionary.Add throws ArgumentException when the same type is registered twice.
            ValidatingTextBox.setPropertiesDelegates.Add(typeof(VTB), setPropertiesDelegate);
        }

        public ValidatingTextBox() : base()
        {
            // These defaults are set before the registered delegates run, so a delegate can
            // override them. They pass ValidateSetProp because no child controls exist yet.
            this.ValidatorText = "*";
            this.ValidatorDisplay = ValidatorDisplay.Dynamic;

            this.Init += delegate(object s, EventArgs e)
            {
                // Building the children at Init fixes the validators from the values set so far,
                // so property changes after Init throw.
                EnsureChildControls();
            };

            var currentType = this.GetType();
            var delegateStack = new Stack<Delegate>();

            // Walks from the runtime type up the base types while they still derive from
            // ValidatingTextBox. Example: for PasswordTextBox with both types registered,
            // PasswordTextBox's delegate is pushed first and ValidatingTextBox's second.
            while (typeof(ValidatingTextBox).IsAssignableFrom(currentType))
            {
                if (setPropertiesDelegates.ContainsKey(currentType))
                    delegateStack.Push(setPropertiesDelegates[currentType]);

                currentType = currentType.BaseType;
            }

            // Popping runs the base-most delegate first, so defaults for a derived type override
            // its base's defaults. All of them run inside this constructor, before any derived
            // constructor body.
            while (delegateStack.Count > 0)
                delegateStack.Pop().DynamicInvoke(this);

            this.PreRender += delegate(object s, EventArgs e)
                {
                    if (this.Page == null)
                        throw new InvalidOperationException("This control is not associated with any Page.");

                    if (this.Page is IClientResourceManagerHost)
                        ((IClientResourceManagerHost)this.Page).IncludeScript(TalroVelCR.inedojq.inedojq_defaulter);
                    else
                        throw new InvalidOperationException("The Control's Page is not an IClientResourceManagerHost.");
                };
        }

        protected override void CreateChildControls()
        {
            // The flag is set before any validator is built, so setters fail from here on.
            this.childControlsCreated = true;

            // Validators point at this.ID, so an ID is ensured first.
            this.EnsureID();

            if (this.Required)
                this.Controls.Add(CreateValidator<RequiredFieldValidator>());
            // String is the default data type, so no type-check validator is added unless Type was
            // changed.
            if (this.Type != ValidationDataType.String)
            {
                CompareValidator validator = CreateValidator<CompareValidator>();
                validator.Type = this.Type;
                validator.Operator = ValidationCompareOperator.DataTypeCheck;

                this.Controls.Add(validator);
            }
            if (!string.IsNullOrEmpty(this.ValidationExpression))
            {
                RegularExpressionValidator regexValidator = CreateValidator<RegularExpressionValidator>();
                regexValidator.ValidationExpression = this.ValidationExpression;
                this.Controls.Add(regexValidator);
            }
            if (this.serverValidate != null)
            {
                CustomValidator customValidator = CreateValidator<CustomValidator>();
                // The handlers subscribed so far are copied to the validator. Any change to them
                // afterwards is rejected by ValidateSetProp.
                customValidator.ServerValidate += this.serverValidate;
                this.Controls.Add(customValidator);
            }
        }

        private T CreateValidator<T>() where T : BaseValidator, new()
        {
            // Copies the ID, display mode and text as they are at creation time.
            return new T
            {
                ControlToValidate = this.ID,
                Display = this.ValidatorDisplay,
                Text = this.ValidatorText
            };
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (this.Type == ValidationDataType.Integer || this.Type == ValidationDataType.Double)
            {
                // Appends a key filter to any existing onkeypress script, with a leading semicolon
                // to separate the two. Codes up to 31 are control keys, 48 to 57 are digits, and
                // 46 ('.') is also allowed for Double. Example: typing 'a' (97) returns false, so
                // the key is blocked.
                string onkeypress = this.Attributes["onkeypress"] +
                    ";var c = event.which || event.keyCode; return " +
                    (this.Type == ValidationDataType.Integer ?
                        "c <= 31 || (c >= 48 && c <= 57)" :
                        "c <= 31 || c == 46 || (c >= 48 && c <= 57)") + ";";

                this.Attributes["onkeypress"] = onkeypress;
            }

            base.AddAttributesToRender(writer);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            //Render the TextBox
            base.Render(writer);

            //Render the ValidationControl's seperately next to the TextBox
            this.RenderChildren(writer);

            // The default text is JavaScript-string encoded, so quotes cannot end the literal
            // early. The call is wrapped in a document-ready handler, so it runs after the input
            // exists.
            if (!string.IsNullOrEmpty(this.DefaultText))
            {
                writer.Write("<script type=\"text/javascript\">");
                writer.Write("$(function(){");
                writer.Write(
                    "$('#{0}').inedojq_defaulter('{1}');",
                    ClientID,
                    HttpUtility4.JavaScriptStringEncode(DefaultText)
                );
                writer.Write("});");
                writer.Write("</script>");
            }
        }
    }
}
