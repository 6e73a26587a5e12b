/*
 * Examination wraps ExaminationInfo with persistence and query calls that are each handed to
 * ExaminationDAC. Every method builds a fresh ExaminationDAC from the current object's values,
 * makes exactly one call on it and discards it, so the access object never carries state from one
 * call to the next. Write methods turn the returned row count into a bool, counting above zero as
 * success. Load is the one method that writes back into this instance, and only when the select
 * reports success.
 */
using GSImportController.DataAccess;
using System.Data;

namespace GSImportController.Model
{
    public class Examination:ExaminationInfo
    {
        public Examination()
        {
        }

        /// <summary>
        /// Copies the property values of an existing ExaminationInfo into this new object through
        /// Clone.
        /// </summary>
        public Examination(ExaminationInfo info)
        {
            this.Clone(info);
        }

        /// <summary>
        /// Passes the access object's string result straight through, without checking it, unlike
        /// the bool-returning write methods.
        /// </summary>
        public string AddDetail()
        {
            ExaminationDAC dac = new ExaminationDAC(this);
            return dac.InsertDetailOne();
        }

        public bool ModifyDetail()
        {
            ExaminationDAC dac = new ExaminationDAC(this);
            // A count of zero or less, meaning no row was affected, is reported as false.
            if (dac.UpdateDetailOne() > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool Add()
        {
            ExaminationDAC dac = new ExaminationDAC(this);
            if (dac.InsertOne() > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool Modify()
        {
            ExaminationDAC dac = new ExaminationDAC(this);
            if (dac.UpdateOne() > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool Remove()
        {
            ExaminationDAC dac = new ExaminationDAC(this);
            if (dac.DeleteOne() > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// On success the access object is cloned back onto this instance, so its properties then
        /// hold what SelectOne leaves on the access object; on failure this instance is left as it
        /// was.
        /// </summary>
        public bool Load()
        {
            ExaminationDAC dac = new ExaminationDAC(this);
            if (dac.SelectOne())
            {
                this.Clone(dac);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The DataSet-returning loaders that follow return whatever the access object produces,
        /// without inspecting it.
        /// </summary>
        public DataSet LoadDS()
        {
            ExaminationDAC dac = new ExaminationDAC(this);
            return dac.SelectOneDS();
        }

        public DataSet LoadAll()
        {
            ExaminationDAC dac = new ExaminationDAC(this);
            return dac.SelectAll();
        }

        public DataSet LoadData()
        {
            ExaminationDAC dac = new ExaminationDAC(this);
            return dac.DataSelectOne();
        }

        public DataSet LoadReport()
        {
            ExaminationDAC dac = new ExaminationDAC(this);
            return dac.ReportSelectOne();
        }

        public DataSet LoadLeftExplanation()
        {
            ExaminationDAC dac = new ExaminationDAC(this);
            return dac.LeftExplanationSelecOne();
        }

        public DataSet LoadRightExplanation()
        {
            ExaminationDAC dac = new ExaminationDAC(this);
            return dac.RightExplanationSelectOne();
        }
    }
}
