using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
namespace LorvoNia.DataAccess
{
    /// <summary>
    /// Exposes a variety of techniques to manage the state and behavior of the underlying
    /// IDBObject. This class extends the ModificationWatcher to add INotifyPropertyChanged
    /// and also establishes the notion of a required field.
    /// This base class also fires the following platform events:
    /// 
    /// * OnPropertyChanged
    /// * OnRequiredChanged
    /// * OnDataObjectLoaded
    /// * OnDataObjectSaved
    /// * OnDataObjectDeleted
    /// 
    /// Well behaved classes that extend DataObject can and should 'hook into' 
    /// these events. This provides a fast mechanism to construct framework-enabled tables.
    /// </summary>
    public abstract class DataObject : ModificationWatcher, INotifyPropertyChanged
    {
        #region Events
        /// <summary>
        /// This event notifies the listening agent when a "Required" state
        /// changes and sends the even argument as its second parameter.
        /// </summary>
        public event EventHandler<RequiredChangedEventArgs> RequiredChanged;

        /// <summary>
        /// This event notifies the listening agent (inside or outside the assembly)
        /// that this object has been successfully loaded. *Note: This event's arguments
        /// are not used, it is simply an empty event to allow the event-only design pattern
        /// </summary>
        public event EventHandler DataObjectLoaded;

        /// <summary>
        /// This event notifies the listening agent (inside or outside the assembly)
        /// that this object has been successfully written to the database. *Note: This event's arguments
        /// are not used, it is simply an empty event to allow the event-only design pattern
        /// 
        /// </summary>
        public event EventHandler DataObjectSaved;

        /// <summary>
        /// This event notifies the listening agent (inside or outside the assembly)
        /// that this object has been removed from the database. *Note: This event's arguments
        /// are not used, it is simply an empty event to allow the event-only design pattern
        /// </summary>
        public event EventHandler DataObjectDeleted;

        /// <summary>
        /// This event notifies the listening agent (inside or outside the assembly)
        /// that this object is about to be saved to the database. *Note: This event's arguments
        /// are not used, it is simply an empty event to allow the event-only design pattern
        /// 
        /// </summary>
        public event EventHandler DataObjectSaving;

        /// <summary>
        /// This event notifies the listening agent (inside or outside the assembly)
        /// that this object is about to be removed from the database. *Note: This event's arguments
        /// are not used, it is simply an empty event to allow the event-only design pattern
        /// 
        /// </summary>
        public event EventHandler DataObjectDeleting;

        /// <summary>
        /// This event notifies the listening agent that a change
        /// has occurred within the implementation class. It is a standardized
        /// interface used by controls like DataBound lists.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Dispatcher for subsequent control hooking with PropertyChanged event.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Without a subscriber the event field is null, so it has to be checked before it is
            // invoked.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Dispatcher for subsequent control hooking with RequiredChanged event.
        /// </summary>
        protected virtual void OnRequiredChanged(RequiredChangedEventArgs e)
        {
            if (RequiredChanged != null)
            {
                RequiredChanged(this, e);
            }
        }

        /// <summary>
        /// Dispatcher for subsequent control hooking with DataObjectLoaded event.
        /// </summary>
        /// <param name="e">Empty event args. Required to satisfy the EventHandler</param>
        protected virtual void OnDataObjectLoaded(EventArgs e)
        {
            if (DataObjectLoaded != null)
            {
                DataObjectLoaded(this, e);
            }
        }

        /// <summary>
        /// Dispatcher for subsequent control hooking with DataObjectSaved event.
        /// </summary>
        /// <param name="e">Empty event args. Required to satisfy the EventHandler.</param>
        protected virtual void OnDataObjectSaved(EventArgs e)
        {
            if (DataObjectSaved != null)
            {
                DataObjectSaved(this, e);
            }
        }

        /// <summary>
        /// Dispatcher for subsequent control hooking with DataObjectDeleted event.
        /// </summary>
        /// <param name="e">Empty event args. Required to satisfy the EventHandler</param>
        protected virtual void OnDataObjectDeleted(EventArgs e)
        {
            if (DataObjectDeleted != null)
            {
                DataObjectDeleted(this, e);
            }
        }

        /// <summary>
        /// Dispatcher for subsequent control hooking with OnDataObjectSaving event.
        /// </summary>
        /// <param name="e">Empty event args. Required to satisfy the EventHandler</param>
        protected virtual void OnDataObjectSaving(EventArgs e)
        {
            if (DataObjectSaving != null)
            {
                DataObjectSaving(this, e);
            }
        }

        /// <summary>
        /// Dispatcher for subsequent control hooking with DataObjectDeleting event.
        /// </summary>
        /// <param name="e">Empty event args. Required to satisfy the EventHandler</param>
        protected virtual void OnDataObjectDeleting(EventArgs e)
        {
            if (DataObjectDeleting != null)
            {
                DataObjectDeleting(this, e);
            }
        }

       
        #endregion

        #region Private Variables

        /// <summary>
        /// This contains all the required fields for a given class
        /// </summary>
        private Dictionary<string, bool> requiredState;
        #endregion

        #region Abstract Methods
        /// <summary>
        /// The name of the table this instance will read and write from.
        /// This method must be implemented by the implemention class.
        /// </summary>
        /// <returns>Returns a string containing the name of the table this instance will read and write to.
        /// This method must be implemented by the implementing class.
        /// </returns>
        /// <remarks>This method must be implemented by the implemention class.</remarks>
        public abstract string GetTableName();

        /// <summary>
        /// Returns the id column name of the table, used primarily in framework reflection
        /// methods.
        /// </summary>
        /// <returns>Returns the id column name of the table, used primarily in framework reflection
        /// methods.</returns>
        public abstract string GetIdColumnName();
        /// <summary>
        /// Saves the given object to the database. This method must be implemented by the
        /// extending class.
        /// </summary>
        /// <remarks>This method must be implemented by the implemention class.</remarks>
        public abstract void Save();
        #endregion

        #region Public Constructors
        /// <summary>
        /// Creates a new instance of DataObject.
        /// </summary>
        public DataObject()
        {
            // Fields not listed here count as not required; only names that have been changed
            // explicitly are stored.
            requiredState = new Dictionary<string, bool>();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Sets the required state of the field by its property name
        /// and returns true if this state has changed.
        /// </summary>
        /// <param name="name">The name of the propery not required to be set</param>
        /// <param name="state">true if the field is required, false if it's not.</param>
        public void SetRequiredState(string name, bool state)
        {
            // The event fires only on a real change. Setting false on a field that was never
            // listed raises no event and adds no entry.
            bool tWas = IsRequired(name);
            if (!(tWas == state))
            {
                // The entry is kept even after it goes back to false, so IsRequired still answers
                // from the dictionary.
                requiredState[name] = state;
                OnRequiredChanged(new RequiredChangedEventArgs(name, state));
            }
        }

        /// <summary>
        /// Determines if the field for the given property name is required.
        /// </summary>
        /// <param name="name">The name of the property required to be checked.</param>
        public bool IsRequired(string name)
        {
            // Looking up a null name throws ArgumentNullException, which comes from Dictionary.
            if (requiredState.ContainsKey(name))
            {
                return requiredState[name];
            }
            return false;
        }

        /// <summary>
        /// This helper allows the class to get the id value from
        /// whatever the table and property name is to return the
        /// Primary Key value for the object.
        /// </summary>
        public long GetIdentity()
        {
            // An id of 0 is returned when there is no id column name, when no readable property
            // has that name, or when its type is neither int nor long.
            long retVal = 0;

            string idCol = GetIdColumnName();
            if (!string.IsNullOrEmpty(idCol))
            {
                // The lookup is case-sensitive and finds public instance or static properties. If
                // more than one property has that name, it throws AmbiguousMatchException.
                PropertyInfo prop = this.GetType().GetProperty(idCol);
                if (prop != null && prop.CanRead)
                {
                    // Only an exact int or long type is read. Nullable types, short and the rest
                    // fall through to 0.
                    if (prop.PropertyType == typeof(int))
                    {
                        // The int is cast from the boxed value first and then widened to long.
                        // Casting the boxed value straight to long would throw.
                        retVal = (int)prop.GetValue(this, new object[] { });
                    }
                    else if (prop.PropertyType == typeof(long))
                    {
                        retVal = (long)prop.GetValue(this, new object[] { });
                    }
                }
            }
            return retVal;
        }
        #endregion
    }

    /// <summary>
    /// Contains the respective fields and required state for a given property name.
    /// </summary>
    public class RequiredChangedEventArgs : EventArgs
    {
        #region Private Variables
        private string fieldName;
        private bool requiredState;
        #endregion

        #region Public Constructors
        /// <summary>
        /// Creates a new instance of RequiredChangedEventArgs.
        /// </summary>
        public RequiredChangedEventArgs(string field, bool required)
        {
            // Both values are set once here, because the setters are private.
            this.FieldName = field;
            this.Required = required;
        }
        #endregion

        #region Public Properties
        /// <summary>The name of the property being adjusted by this event. </summary>
        public string FieldName
        {
            get { return fieldName; }
            private set { fieldName = value; }
        }

        /// <summary>The state of field being adjusted by this event. If true, the client must treat it as required.</summary>
        public bool Required
        {
            get { return requiredState; }
            private set { requiredState = value; }
        }
        #endregion
    }
}
