/*
 * String-valued style property that either holds its own local value or inherits the current value
 * of another DistanceUnit set as its external source. Current resolves in that order and falls
 * back to the stored local string, "0.0" unless set, when there is neither. A source keeps its
 * dependants in a Hashtable used as a set, and its OnValueChanging and OnValueChanged forward
 * notifications to each dependant. A dependant re-raises them only while it is non-local and still
 * points at that source. Registration with a source happens only when the dependant's Root is a
 * Style, and the Local setter, ClearLocalValue, CopyValue and SetExternalSource unhook and rehook
 * as the local flag or the source changes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;

namespace IxdaLio.CycadDOM
{
    public class DistanceUnit : BaseStyleProperty, IBasicTypeStyleProperty
    {
        #region fields

        /// <summary>
        /// Properties that use this instance as their source, keyed by the dependant with the value
        /// true. The set is created on first use through Dependants and dropped on dispose.
        /// </summary>
        private Hashtable dependants = null;
        /// <summary>
        /// Source whose Current is inherited while isLocal is false; may be null.
        /// </summary>
        private DistanceUnit external;
        /// <summary>
        /// When true, Current returns local, and notifications forwarded from the source are
        /// ignored.
        /// </summary>
        private bool isLocal;
        /// <summary>
        /// Own value. Constructors without a local string and ClearLocalValue set it to
        /// DefaultValue.
        /// </summary>
        private string local;

        #endregion
        #region constructors

        /// <summary>
        /// Every constructor sets local and isLocal before InitializationCompleted. Overloads
        /// without a local string start non-local with DefaultValue.
        /// </summary>
        public DistanceUnit(string name)
          : base(name)
        {
            local = DefaultValue;
            isLocal = false;

            this.InitializationCompleted = true;
        }
        public DistanceUnit()
            : base("")
        {
            local = DefaultValue;
            isLocal = false;

            this.InitializationCompleted = true;
        }
        public DistanceUnit(string name, BaseStyleProperty parent)
            : base(name, parent)
        {
            local = DefaultValue;
            isLocal = false;

            this.InitializationCompleted = true;
        }
        /// <summary>
        /// A supplied local string makes the property local from the start.
        /// </summary>
        public DistanceUnit(string name, string local)
            : base(name)
        {
            this.local = local;
            isLocal = true;

            this.InitializationCompleted = true;
        }
        /// <summary>
        /// Overloads taking a source reject null and register with it, which takes effect only if
        /// Root is a Style.
        /// </summary>
        public DistanceUnit(string name, DistanceUnit external)
            : base(name)
        {
            if(null == external)
                throw new ArgumentNullException(nameof(external));

            local = DefaultValue;
            this.external = external;
            isLocal = false;

            this.HookExternalSourceEvents();

            this.InitializationCompleted = true;
        }
        public DistanceUnit(string name, BaseStyleProperty parent, string local)
            : base(name, parent)
        {
            this.local = local;
            isLocal = true;

            this.InitializationCompleted = true;
        }
        public DistanceUnit(string name, BaseStyleProperty parent, DistanceUnit external)
            : base(name, parent)
        {
            if(null == external)
                throw new ArgumentNullException(nameof(external));

            local = DefaultValue;
            this.external = external;
            isLocal = false;

            this.HookExternalSourceEvents();

            this.InitializationCompleted = true;
        }
        /// <summary>
        /// Local and sourced: the property registers with the source too, but forwarded
        /// notifications are ignored while isLocal stays true.
        /// </summary>
        public DistanceUnit(string name, string local, DistanceUnit external)
            : base(name)
        {
            if(null == external)
                throw new ArgumentNullException(nameof(external));

            this.local = local;
            this.external = external;
            isLocal = true;

            this.HookExternalSourceEvents();

            this.InitializationCompleted = true;
        }
        public DistanceUnit(string name, BaseStyleProperty parent, string local, DistanceUnit external)
            : base(name, parent)
        {
            if(null == external)
                throw new ArgumentNullException(nameof(external));

            this.local = local;
            this.external = external;
            isLocal = true;

            this.HookExternalSourceEvents();

            this.InitializationCompleted = true;
        }

        #endregion
        #region methods

        /// <summary>
        /// Uses the Hashtable indexer, so hooking twice overwrites the entry instead of throwing a
        /// duplicate-key error.
        /// </summary>
        private void HookExternalSourceEvents()
        {
            if(null != external)
            {
                Style root = Root as Style;
                if(null != root)
                {
                    external.Dependants[this] = true;
                }
            }
        }
        /// <summary>
        /// Reads the raw field so that removing does not create an empty set on the source.
        /// </summary>
        private void UnhookExternalSourceEvents()
        {
            if(null != external)
            {
                Style root = Root as Style;
                if(null != root)
                {
                    if(null != external.dependants)
                        external.dependants.Remove(this);
                }
            }
        }

        #endregion


        #region public

        /// <summary>
        /// Reverts to inheriting. Changed is decided before the reset by comparing the old local
        /// value with what Current will become: the source's value, or DefaultValue without a
        /// source. Example: a local "2.5" with no source raises both events and leaves "0.0", while
        /// a local "1.0" over a source reading "1.0" resets silently. A local property re-registers
        /// with its source before the flag is dropped.
        /// </summary>
        public override void ClearLocalValue()
        {
            if((isLocal) || (local != DefaultValue))
            {
                bool Changed = false;
                if(external != null)
                    Changed = (external.Current != local);
                else
                    Changed = (local != DefaultValue);
                if(Changed)
                    RaiseValueChangingEvent(this);
                if(isLocal)
                    HookExternalSourceEvents();

                local = DefaultValue;
                isLocal = false;

                if(Changed)
                    RaiseValueChangedEvent(this);
            }
        }
        /// <summary>
        /// Builds a fresh property with the same name and parent, then CopyValue transfers the
        /// source, local string and flag together with the matching registration.
        /// </summary>
        public override object Clone()
        {
            DistanceUnit Clone = null;
            if(null == Parent)
                Clone = new DistanceUnit(Name);
            else
                Clone = new DistanceUnit(Name, Parent);
            CopyValue(Clone);
            return Clone;
        }
        public string CloneCurrentValue()
        {
            return Current;
        }
        /// <summary>
        /// Events on copyTo fire only if the resolved Current values differ before copying. A
        /// source swap unhooks and rehooks only while copyTo is non-local, and a later flip of the
        /// flag unhooks or hooks to match, so copyTo is hooked to the new source when it ends
        /// non-local.
        /// </summary>
        public void CopyValue(DistanceUnit copyTo)
        {
            bool Changed = (Current != copyTo.Current);
            if(Changed)
                copyTo.RaiseValueChangingEvent(copyTo);

            if(copyTo.external != external)
            {
                if(!copyTo.IsLocal)
                    copyTo.UnhookExternalSourceEvents();
                copyTo.external = external;
                if(!copyTo.IsLocal)
                    copyTo.HookExternalSourceEvents();
            }
            copyTo.local = local;
            if(copyTo.isLocal != isLocal)
            {
                copyTo.isLocal = isLocal;
                if(copyTo.IsLocal)
                    copyTo.UnhookExternalSourceEvents();
                else
                    copyTo.HookExternalSourceEvents();
            }

            if(Changed)
                copyTo.RaiseValueChangedEvent(copyTo);
        }
        object IBasicTypeStyleProperty.CloneCurrentValue()
        {
            return CloneCurrentValue();
        }
        /// <summary>
        /// Unhooks unless local, then drops both references. base.Dispose runs in finally even if
        /// unhooking throws.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                if(!Disposed)
                {
                    if(!IsLocal)
                        UnhookExternalSourceEvents();

                    external = null;
                    dependants = null;
                }
            }
            finally
            { base.Dispose(); }
        }

        #region serialization
#pragma warning disable 612, CS0672
        [HookableAttribute(false), RecordableAttribute(false)]
        object IBasicTypeStyleProperty.DefaultLocalValue
        {
            get { return DefaultValue; }
        }
        object IBasicTypeStyleProperty.External
        {
            get { return External; }
        }
#pragma warning restore 612, CS0672
        object IBasicTypeStyleProperty.Current
        {
            get { return Current; }
        }
        object IBasicTypeStyleProperty.Local
        {
            get { return Local; }
            // Goes through the Local setter, so the property becomes local and raises events. A
            // non-null value that is not a string throws InvalidCastException.
            set { Local = (string)value; }
        }
        /// <summary>
        /// Freezes the inherited value by copying the source's current value, or DefaultValue
        /// without a source, into Local. An already local property is kept unless
        /// replaceCurrentLocalValue is true.
        /// </summary>
        public override void Localize(bool replaceCurrentLocalValue)
        {
            if((replaceCurrentLocalValue) || (!IsLocal))
            {
                string ApplyValue = DefaultValue;
                if(external != null)
                    ApplyValue = external.CloneCurrentValue();
                Local = ApplyValue;
            }
        }
        /// <summary>
        /// Name and source come from this instance unless they are empty or null. If either side is
        /// local, the value comes from the local side, checking this one first. Example: this
        /// non-local and mergeWith local "3.0" give a new local "3.0" that keeps this instance's
        /// source. The constructor is chosen by which of parent and source are present.
        /// </summary>
        public DistanceUnit Merge(DistanceUnit mergeWith, BaseStyleProperty parent)
        {
            string Name = this.Name == mergeWith.Name ? this.Name : (this.Name.Length == 0 ? mergeWith.Name : this.Name);
            DistanceUnit Merge = (this.external == mergeWith.external ? this.external : (this.external == null ? mergeWith.external : this.external));
            if((IsLocal) || (mergeWith.IsLocal))
            {
                string Value = IsLocal ? CloneCurrentValue() : mergeWith.CloneCurrentValue();
                if((null != parent) && (null != Merge))
                    return new DistanceUnit(Name, parent, Value, Merge);
                else if(null != parent)
                    return new DistanceUnit(Name, parent, Value);
                else
                    return new DistanceUnit(Name, Value);
            }
            else
            {
                if((null != parent) && (null != Merge))
                    return new DistanceUnit(Name, parent, Merge);
                else if(null != parent)
                    return new DistanceUnit(Name, parent);
                else
                    return new DistanceUnit(Name);
            }
        }
        #endregion
        #region events
        /// <summary>
        /// Ignored unless the sender is still this property's source and this property is not
        /// local. The original e.Source is passed on unchanged.
        /// </summary>
        private void OnExternalSourceValueChanged(object sender, StylePropertyValueChangedEventArgs e)
        {
            if((sender == external) && (!IsLocal))
                RaiseValueChangedEvent(e.Source);
        }
        private void OnExternalSourceValueChanging(object sender, StylePropertyValueChangedEventArgs e)
        {
            if((sender == external) && (!IsLocal))
                RaiseValueChangingEvent(e.Source);
        }
        /// <summary>
        /// Dependants hear the change after this property's own listeners, while OnValueChanging
        /// notifies them first, so each dependant's pair of events nests inside the source's pair.
        /// Both methods skip forwarding while Deserializing.
        /// </summary>
        protected override void OnValueChanged(StylePropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);

            if((!Deserializing) && (null != dependants))
            {
                foreach(DistanceUnit funcDistance in dependants.Keys)
                    funcDistance.OnExternalSourceValueChanged(this, e);
            }
        }
        protected override void OnValueChanging(StylePropertyValueChangedEventArgs e)
        {
            if((!Deserializing) && (null != dependants))
            {
                foreach(DistanceUnit funcDistance in dependants.Keys)
                    funcDistance.OnExternalSourceValueChanging(this, e);
            }

            base.OnValueChanging(e);
        }
        #endregion

        /// <summary>
        /// Yields Current; a null reference throws instead of converting to null.
        /// </summary>
        public static implicit operator string(DistanceUnit obj)
        {
            if(null == obj)
                throw new ArgumentNullException(nameof(obj));
            return obj.Current;
        }
        /// <summary>
        /// The as cast turns a source of any other property type into null, which detaches the
        /// source.
        /// </summary>
        public override void SetExternalSource(IStyleProperty external, bool keepLocalValue)
        {
            SetExternalSource(external as DistanceUnit, keepLocalValue);
        }
        /// <summary>
        /// DelayedEvent is true when the resolved value may change: either a local value is being
        /// discarded or a non-local property gets a different source. Delayed changed notification
        /// is switched on before the update and off in finally, even if the update throws.
        /// </summary>
        public void SetExternalSource(DistanceUnit external, bool keepLocalValue)
        {
            bool DelayedEvent = (((IsLocal) && (!keepLocalValue)) || ((this.external != external) && (!IsLocal)));
            if(DelayedEvent)
                base.DelayValueChangedEvent(true, true);

            try
            {
                if(this.external != external)
                {
                    if(!IsLocal)
                        UnhookExternalSourceEvents();

                    this.external = external;

                    if(!IsLocal)
                        HookExternalSourceEvents();
                }
                if(!keepLocalValue)
                    ClearLocalValue();
            }
            finally
            {
                if(DelayedEvent)
                    DelayValueChangedEvent(false, true);
            }
        }

        #endregion
        #region private properties
        /// <summary>
        /// Creates the set on first access, but after dispose it returns null.
        /// </summary>
        private Hashtable Dependants
        {
            get
            {
                if(null == dependants && !Disposed)
                    dependants = new Hashtable();
                return dependants;
            }
        }
        #endregion
        #region public properties

        [Browsable(false)]
        public string Current
        {
            // A local value wins. Otherwise the source's Current is used, recursively along a
            // chain of sources, and without a source the stored string is returned.
            get
            {
                if(isLocal)
                    return local;
                if(null == external)
                    return local;
                return external.Current;
            }
        }

        [HookableAttribute(false), RecordableAttribute(false)]
        public static string DefaultValue
        {
            // Shared fallback for unset values, also restored by ClearLocalValue.
            get { return "0.0"; }
        }

        [Browsable(false)]
        public string External
        {
            // Unlike Current, this throws when no source is assigned.
            get
            {
                if(null == external)
                    throw new NullReferenceException("External sender for style property is not assigned!");

                return external.Current;
            }
        }

        [Browsable(false)]
        public bool IsLocal
        {
            get { return isLocal; }
        }


        [Browsable(true)]
        public string Local
        {
            get { return local; }
            // A no-op only when the property is already local with the same string. Leaving
            // inherited mode unregisters from the source and raises both events even if the text
            // is equal.
            set
            {
                if((!isLocal) || (local != value))
                {
                    RaiseValueChangingEvent(this);
                    if(!isLocal)
                        UnhookExternalSourceEvents();

                    local = value;
                    isLocal = true;

                    RaiseValueChangedEvent(this);
                }
            }
        }

        #endregion
    }
}
