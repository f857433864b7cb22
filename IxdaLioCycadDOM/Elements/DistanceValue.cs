/*
 * String-valued style property whose current value is its own local string when local, otherwise
 * the current value of another DistanceValue acting as its source, with "0.0" as the fallback.
 * Sources track their dependants in a Hashtable keyed by dependant, and value-changing and
 * value-changed notifications are forwarded through it. A dependant re-raises a forwarded
 * notification only if it is non-local and the sender is still its source. Hooking into a source
 * is done only when Root is a Style, and it is undone or redone whenever the local flag or the
 * source changes through Local, ClearLocalValue, CopyValue or SetExternalSource.
 */
using System;
using System.Collections;
using System.ComponentModel;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;

namespace IxdaLio.CycadDOM
{
    public class DistanceValue : BaseStyleProperty, IBasicTypeStyleProperty
    {
        #region fields

        /// <summary>
        /// Dependant properties registered by their HookExternalSourceEvents; only the keys are
        /// used. Created lazily and set to null on dispose.
        /// </summary>
        private Hashtable dependants = null;
        /// <summary>
        /// Inherited source; null means a non-local property reports its stored string.
        /// </summary>
        private DistanceValue external;
        /// <summary>
        /// Selects the stored string over the source and blocks forwarded notifications.
        /// </summary>
        private bool isLocal;
        /// <summary>
        /// Stored value, reset to DefaultValue by ClearLocalValue and by constructors given no
        /// local string.
        /// </summary>
        private string local;

        #endregion
        #region constructors

        /// <summary>
        /// Non-local with DefaultValue. Every constructor finishes by setting
        /// InitializationCompleted after the fields.
        /// </summary>
        public DistanceValue(string name)
          : base(name)
        {
            local = DefaultValue;
            isLocal = false;

            this.InitializationCompleted = true;
        }
        public DistanceValue()
            : base("")
        {
            local = DefaultValue;
            isLocal = false;

            this.InitializationCompleted = true;
        }
        public DistanceValue(string name, BaseStyleProperty parent)
            : base(name, parent)
        {
            local = DefaultValue;
            isLocal = false;

            this.InitializationCompleted = true;
        }
        /// <summary>
        /// Starts local with the given string and no source.
        /// </summary>
        public DistanceValue(string name, string local)
            : base(name)
        {
            this.local = local;
            isLocal = true;

            this.InitializationCompleted = true;
        }
        /// <summary>
        /// Null sources throw ArgumentNullException; registration with the source needs Root to be
        /// a Style.
        /// </summary>
        public DistanceValue(string name, DistanceValue external)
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
        public DistanceValue(string name, BaseStyleProperty parent, string local)
            : base(name, parent)
        {
            this.local = local;
            isLocal = true;

            this.InitializationCompleted = true;
        }
        public DistanceValue(string name, BaseStyleProperty parent, DistanceValue external)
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
        /// Keeps both a local value and a source. It registers with the source, but the !IsLocal
        /// checks in the forwarding handlers discard notifications until the local value is
        /// cleared.
        /// </summary>
        public DistanceValue(string name, string local, DistanceValue external)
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
        public DistanceValue(string name, BaseStyleProperty parent, string local, DistanceValue external)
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
        /// The indexer assignment makes repeated hooks idempotent.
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
        /// Uses the raw dependants field so a source without a set is left untouched.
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
        /// Does nothing for a non-local property already holding DefaultValue. Events fire only if
        /// the visible value differs. Example: local "4.0" over a source reading "4.0" switches to
        /// inheriting without events, and with no source "4.0" raises both and becomes "0.0".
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
        /// A fresh property with the same name and parent receives this instance's state through
        /// CopyValue.
        /// </summary>
        public override object Clone()
        {
            DistanceValue Clone = null;
            if(null == Parent)
                Clone = new DistanceValue(Name);
            else
                Clone = new DistanceValue(Name, Parent);
            CopyValue(Clone);
            return Clone;
        }
        public string CloneCurrentValue()
        {
            return Current;
        }
        /// <summary>
        /// The changed test compares Current of both sides before anything is copied. Registration
        /// follows copyTo's local flag: a source swap is hooked only while copyTo is non-local, and
        /// the final flag change unhooks or hooks against the new source.
        /// </summary>
        public void CopyValue(DistanceValue copyTo)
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
        /// Only a non-local property is unhooked; base.Dispose runs from finally regardless.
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
            // Forwards to the Local setter, so assigning through the interface also makes the
            // property local.
            set { Local = (string)value; }
        }
        /// <summary>
        /// Snapshots the inherited value into Local, or DefaultValue without a source. An existing
        /// local value survives unless replaceCurrentLocalValue is true.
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
        /// Non-empty name and non-null source prefer this instance over mergeWith. A local value is
        /// taken from whichever side is local, this side first. Example: this local "1.5" and
        /// mergeWith local "2.0" give "1.5". Neither side is changed, and mergeWith must not be
        /// null.
        /// </summary>
        public DistanceValue Merge(DistanceValue mergeWith, BaseStyleProperty parent)
        {
            string Name = this.Name == mergeWith.Name ? this.Name : (this.Name.Length == 0 ? mergeWith.Name : this.Name);
            DistanceValue Merge = (this.external == mergeWith.external ? this.external : (this.external == null ? mergeWith.external : this.external));
            if((IsLocal) || (mergeWith.IsLocal))
            {
                string Value = IsLocal ? CloneCurrentValue() : mergeWith.CloneCurrentValue();
                if((null != parent) && (null != Merge))
                    return new DistanceValue(Name, parent, Value, Merge);
                else if(null != parent)
                    return new DistanceValue(Name, parent, Value);
                else
                    return new DistanceValue(Name, Value);
            }
            else
            {
                if((null != parent) && (null != Merge))
                    return new DistanceValue(Name, parent, Merge);
                else if(null != parent)
                    return new DistanceValue(Name, parent);
                else
                    return new DistanceValue(Name);
            }
        }
        #endregion
        #region events
        /// <summary>
        /// Receives notifications from a source while it forwards. They are passed on with the
        /// originating e.Source only if this property is still non-local and the sender is its
        /// current source.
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
        /// Own listeners first, then dependants. OnValueChanging does the reverse, so each
        /// dependant's events fall inside this property's pair; forwarding is skipped while
        /// Deserializing.
        /// </summary>
        protected override void OnValueChanged(StylePropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);

            if((!Deserializing) && (null != dependants))
            {
                foreach(DistanceValue funcDistance in dependants.Keys)
                    funcDistance.OnExternalSourceValueChanged(this, e);
            }
        }
        protected override void OnValueChanging(StylePropertyValueChangedEventArgs e)
        {
            if((!Deserializing) && (null != dependants))
            {
                foreach(DistanceValue funcDistance in dependants.Keys)
                    funcDistance.OnExternalSourceValueChanging(this, e);
            }

            base.OnValueChanging(e);
        }
        #endregion

        /// <summary>
        /// Converts to Current; a null DistanceValue throws ArgumentNullException.
        /// </summary>
        public static implicit operator string(DistanceValue obj)
        {
            if(null == obj)
                throw new ArgumentNullException(nameof(obj));
            return obj.Current;
        }
        /// <summary>
        /// A non-DistanceValue source becomes null through the as cast and detaches the property.
        /// </summary>
        public override void SetExternalSource(IStyleProperty external, bool keepLocalValue)
        {
            SetExternalSource(external as DistanceValue, keepLocalValue);
        }
        /// <summary>
        /// The source field is swapped first, with unhook and rehook only when non-local, and
        /// ClearLocalValue then runs if keepLocalValue is false. When either step may change the
        /// visible value, delayed changed notification is enabled around both steps and disabled in
        /// finally.
        /// </summary>
        public void SetExternalSource(DistanceValue external, bool keepLocalValue)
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
        /// Lazily allocates the set, except after dispose, when null is returned.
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
            // Local value first, then the source's Current, which may itself come from a further
            // source, then the stored string.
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
            // Fallback "0.0" for unset values.
            get { return "0.0"; }
        }

        [Browsable(false)]
        public string External
        {
            // Throws NullReferenceException when no source is assigned instead of falling back.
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
            // Becoming local detaches from the source's dependant set before storing. Re-assigning
            // the same string to a local property raises nothing, but any assignment to a
            // non-local property raises both events.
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
