/*
 * Serializable facade over ResourceCategoryInfo. LoadAll builds a ResourceCategoryDAC from this
 * object and returns its DataSet, and Dispose does nothing.
 */
using System;
using Model;
using System.Data;
using DataAccess;

namespace Facade
{
    [System.Serializable]
    public class ResourceCagegory : ResourceCategoryInfo
    {
        public ResourceCagegory()
        { }

        public ResourceCagegory(ResourceCategoryInfo info)
        {
            Clone(info);
        }

        public void Dispose() 
        {
            ;
        }
        public DataSet LoadAll()
        {
            ResourceCategoryDAC categoryinfo = new ResourceCategoryDAC(this);
            return categoryinfo.SelectAll();
        }      
    }
}
