using System;
using System.Collections;
using System.Reflection;
namespace LorvoNia.DataAccess
{
    /// <summary>
    /// ModificationWatcher establishes something like a
    /// "DataSet" whereby all the properties of a given class are inspected and updated
    /// by their public property names. This allows us to enable the object
    /// to determine how to reflect changes in the "database" (here there is no database)
    /// and determine if a field has been updated. It is important to note that this
    /// checks the host of a given value even if the return value is a value type,
    /// like a string. So the parent object of this object will reflect "IsModified" status.
    /// </summary>
    public class ModificationWatcher
    {
        #region Private Variables

        /// <summary>
        /// The snapshot is a second instance of the same concrete type, built by its public
        /// parameterless constructor, and holds the property values copied at the last
        /// AcceptChanges.
        /// </summary>
        private object[] emptyObjectArray;
        private PropertyInfo[] classProperties;

        /// <summary>
        /// This tracks if the current object (also called "implementing class") has been modified by
        /// checking if the "innerObject" is null. This also will check sub-class properties.
        /// </summary>
        protected object innerObject = null;
        #endregion

        #region Public Constructors
        /// <summary>
        /// Creates a new instance of ModificationWatcher.
        /// </summary>
        public ModificationWatcher()
        {
            // One shared zero-length index array is passed to every GetValue and SetValue call,
            // because only non-indexed properties are read.
            emptyObjectArray = new object[0];
            classProperties = null;
            innerObject = null;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Creates a new object of the class and adds it to the innerObject property.
        /// </summary>
        public virtual void AcceptChanges()
        {
            try
            {
                object val;

                //There are no changes pending against the given object.
                if (innerObject == null)
                {
                    //Create an instance of the object and "snapshot" it.

                    innerObject = this.GetType().GetConstructor(Type.EmptyTypes).Invoke(null);

                    //Inspect the innerObject by its properties.
                    classProperties = this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
                    //filter out "write-only" and "read-only" properties. We can't use read-write 
                    //because in the inheritance path the method is actually explicitly implemented, 
                    //in which case reflection returns false for both "CanRead" and "CanWrite" among
                    //other things.
                    ArrayList tProperties = new ArrayList();
                    // The property list is built only once, together with the snapshot, and is
                    // reused by every later AcceptChanges and IsModified call.
                    foreach (PropertyInfo pItem in classProperties)
                    {
                        // Only properties with both a getter and a setter are kept, because each
                        // value must be read from this object and written to the snapshot.
                        if (pItem.CanWrite && pItem.CanRead)
                        {
                            tProperties.Add(pItem);
                        }
                    }
                    // From here on, classProperties holds only the read-write properties, which
                    // are the ones both IsModified overloads compare.
                    classProperties = (PropertyInfo[])tProperties.ToArray(typeof(PropertyInfo));
                }

                // Every property is copied on every call, so the snapshot is refreshed rather than
                // recreated.
                foreach (PropertyInfo pInfo in classProperties)
                {
                    val = null;
                    try
                    {
                        val = pInfo.GetValue(this, emptyObjectArray);
                        if (val != null)
                        {
                            // A nested watcher takes its own snapshot first, so later calls can
                            // ask it for its own IsModified state instead of comparing references.
                            if (val.GetType().IsSubclassOf(typeof(ModificationWatcher)))
                            {
                                ((ModificationWatcher)val).AcceptChanges();
                            }
                        }
                        // The value is copied as it is. For reference types the snapshot holds the
                        // same instance, so changes made inside that instance are never seen by
                        // the Equals comparison.
                        pInfo.SetValue(innerObject, val, emptyObjectArray);
                    }
                    catch (Exception innerEx)
                    {

                    }
                }
            }
            catch (Exception outerEx)
            {
                // Without a snapshot the changes were not accepted, so the caller must know.
                throw;
            }
        }

        /// <summary>
        /// Returns true if the object has been modified without accepting the changes.
        /// </summary>
        /// <returns>Returns true if the object has been modified but not saved.</returns>
        public virtual bool IsModified()
        {
            try
            {
                if (innerObject == null)
                {
                    // With no snapshot yet, the object counts as modified.
                    return true;
                }
                //recursively compare the object to it's snapshot for changes.
                PropertyInfo pInfo;
                object thisObject;
                // The loop stops at the first difference it finds, and the properties after it are
                // not read.
                for (int i = 0; i < classProperties.Length; i++)
                {
                    pInfo = classProperties[i];
                    thisObject = pInfo.GetValue(this, emptyObjectArray);
                    if (thisObject != null)
                    {
                        if (thisObject.GetType().IsSubclassOf(typeof(ModificationWatcher)))
                        {
                            // A nested watcher is judged by its own snapshot, not by whether this
                            // property now refers to a different instance.
                            if (((ModificationWatcher)thisObject).IsModified())
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // Values are compared with Equals, so for example boxed 5 and boxed 5
                            // match. Reference types without an Equals override match only when
                            // both sides are the same instance.
                            if (!(pInfo.GetValue(this, emptyObjectArray).Equals(pInfo.GetValue(innerObject,
                                emptyObjectArray))))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        // The current value is null, so the property counts as changed only if the
                        // snapshot held a value.
                        if (pInfo.GetValue(innerObject, emptyObjectArray) != null)
                        {
                            return true;
                        }
                    }

                }

                return false;
            }
            catch (Exception x)
            {
                // Any failure during the comparison is reported as modified.
                return true;
            }
        }
        /// <summary>
        /// Returns true if a specific property on the object has been modified.
        /// </summary>
        /// <param name="propertyName">The property name to check if it has been modified.</param>
        /// <returns>Returns true if the property has been modified.</returns>
        public virtual bool IsModified(string propertyName)
        {
            try
            {
                if (innerObject == null)
                {
                    return true;
                }
                //recursively compare the object to it's snapshot for changes.
                PropertyInfo pInfo;
                object thisObject;
                for (int i = 0; i < classProperties.Length; i++)
                {
                    pInfo = classProperties[i];
                    // The name match is case-sensitive. A name that is not in the list, or that is
                    // null, returns false when a snapshot exists.
                    if (pInfo.Name == propertyName)
                    {
                        thisObject = pInfo.GetValue(this, emptyObjectArray);
                        if (thisObject != null)
                        {
                            if (thisObject.GetType().IsSubclassOf(typeof(ModificationWatcher)))
                            {
                                if (((ModificationWatcher)thisObject).IsModified())
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                if (!(pInfo.GetValue(this, emptyObjectArray).Equals(pInfo.GetValue(innerObject,
                                    emptyObjectArray))))
                                {
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            if (pInfo.GetValue(innerObject, emptyObjectArray) != null)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
            catch (Exception x)
            {
                return true;
            }
        }
        #endregion
    }
}
