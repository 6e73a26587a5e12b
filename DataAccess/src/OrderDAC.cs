/*
 * Reads and writes orders, their lines and the add-ons of each line in a Firebird database, using
 * stored procedures plus one inline SQL query, with every input and output held in the inherited
 * OrderInfo properties. Most methods copy instance properties into an FbParameter array and pass
 * it to HelperDAC, which returns either an int or a DataSet. InsertOne and SelectOne build and run
 * their own command and open and close its connection themselves. A write goes through InsertOne
 * for the header, then DetailInsertOne for each line, then DetailAddModInsertOne for each add-on,
 * and the caller copies the ids between these calls. Errors are logged through LoggerAsync:
 * InsertOne swallows them and returns an empty id, while SelectOne rethrows them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using welvario.logger;
using FirebirdSql.Data.FirebirdClient;
using Model;

namespace DataAccess
{
    /// <summary>
    /// The class inherits OrderInfo, so every method reads its inputs from, and SelectOne writes
    /// its results to, the properties of this same instance. Set the relevant ids before calling.
    /// </summary>
    public class OrderDAC : OrderInfo
    {
        /// <summary>
        /// The reader is kept as a field only so the finally block in SelectOne can close it. It is
        /// not meant to be shared between calls.
        /// </summary>
        private FbDataReader dreader;

        /// <summary>
        /// Starts with the OrderInfo defaults, so every id must be assigned before a method that
        /// reads it is called.
        /// </summary>
        public OrderDAC() : base() { }
        /// <summary>
        /// Starts from the given OrderInfo through the base constructor, so one instance can be
        /// loaded by SelectOne and then passed to another call.
        /// </summary>
        public OrderDAC(OrderInfo info): base(info) { }

        /// <summary>
        /// Inserts the order header from the instance's properties and returns the new id, or "" on
        /// any error. OrderId is not set from the result, so the caller must assign it before
        /// calling DetailInsertOne.
        /// </summary>
        public string InsertOne()
        {
            // The order id is generated here rather than by the database. The caller gets it back
            // only when the insert succeeds.
            string Id = Guid.NewGuid().ToString();
            // A new FbCommand has no connection of its own, so the Connection opened below is the
            // one CreateCommand attaches along with the procedure name.
            FbCommand Mycommand = new FbCommand();
            HelperDAC.CreateCommand(Mycommand, "spOrderInsertOne", true);

            // A GUID string is 36 characters, for example "3f2504e0-4f89-11d3-9a0c-0305e82c3301",
            // which fits the 50-character parameter.
            Mycommand.Parameters.Add("@OrderId", FbDbType.VarChar, 50).Value = Id;
            // DoctorId is sent under the doctor name here, while SelectOne fills DoctorId from the
            // UserId column, so an order read back keeps the same id.
            Mycommand.Parameters.Add("@DoctorId", FbDbType.VarChar, 50).Value = DoctorId;
            Mycommand.Parameters.Add("@OrderNumber", FbDbType.VarChar,50).Value = OrderNumber;
            // ShipVia, OrderType and OrderStatus go out as Integer, matching the Int32 conversions
            // SelectOne uses when reading them back.
            Mycommand.Parameters.Add("@ShipVia", FbDbType.Integer).Value = ShipVia;
            Mycommand.Parameters.Add("@OrderType", FbDbType.Integer).Value = OrderType;
            Mycommand.Parameters.Add("@OrderStatus", FbDbType.Integer).Value = OrderStatus;
            Mycommand.Parameters.Add("@Freight", FbDbType.Float).Value = Freight;
            // SelectOne stores DateTime.MinValue for a missing shipped or sent date, and InsertOne
            // passes whatever value the properties hold without changing it.
            Mycommand.Parameters.Add("@RequiredDate", FbDbType.TimeStamp).Value = RequiredDate;
            Mycommand.Parameters.Add("@ShippedDate", FbDbType.TimeStamp).Value = ShippedDate;
            Mycommand.Parameters.Add("@SentDate", FbDbType.TimeStamp).Value = SentDate;
            // TrackNumber is limited to 15 characters, unlike the 50 used for ids.
            Mycommand.Parameters.Add("@TrackNumber", FbDbType.VarChar, 15).Value = TrackNumber;

            FbParameter parOutput = new FbParameter("@OrderId", FbDbType.VarChar, 50);
            parOutput.Direction = ParameterDirection.Output;
            Mycommand.Parameters.Add(parOutput);

            try
            {
                // The connection is opened inside the try block, so a failed open is also logged
                // and turns into the "" result.
                Mycommand.Connection.Open();
                Mycommand.ExecuteNonQuery();
                // The id is returned only when ExecuteNonQuery finishes without throwing. The
                // finally block still closes the connection before the caller receives it.
                return Id;
            }
            catch (Exception ex) { LoggerAsync.Current.LogError(ex); return ""; }
            finally { Mycommand.Connection.Close(); }
        }

        public int UpdateOne()
        {
            return 0;
        }

        /// <summary>
        /// Deletes the order whose id is in the instance's OrderId and returns HelperDAC's int
        /// result unchanged.
        /// </summary>
        public int DeleteOne()
        {
            // Parameter names with a doubled final letter are the stored procedure's input names.
            // Renaming them breaks the binding.
            FbParameter[] parameters =
                       {
                            new FbParameter("@OrderIdd", FbDbType.VarChar, 50)
                       };
            // OrderId is read at call time, so it must be set on the instance first, for example
            // after SelectOne or from the id InsertOne returned.
            parameters[0].Value = OrderId;
            return HelperDAC.ExecSPNonQueryWithParameters("spOrderDeleteOne", parameters, true);
        }

        /// <summary>
        /// Builds one print view of an order as a DataSet. Each translated text prefers the row for
        /// the requested language and falls back to the base table value, and for the examination
        /// fields to a fixed English word. A missing examination, lookup or product leaves its
        /// section as an empty string, because every CASE ends in ELSE '' and most parts are
        /// wrapped in COALESCE. A NULL anywhere in a chain of concatenations would otherwise make
        /// the whole column NULL. The TopCover text adds a comma only when a length description
        /// exists, so "Full" and "Vinyl" give "Full,Vinyl", while "Vinyl" alone gives "Vinyl".
        /// </summary>
        public System.Data.DataSet LoadOrderPrintInfo(string lang)
        {
            // Any language code containing "en" keeps the yyyy-mm-dd culture, for example "en-US"
            // or "EN". Every other code is used as its own date culture. A null lang throws here.
            var langdate = "en-CA"; //en-CA => yyyy-mm-dd
            if (!lang.ToLower().Contains("en"))
            {
                // So "fr-CA" is kept as the date culture unchanged, while "en-GB" leaves it at
                // "en-CA".
                langdate = lang;
            }
            // The query returns one row per order line and per add-on modification of that line,
            // because OrderDetail is inner-joined and the add-on tables are left-joined. DISTINCT
            // only drops rows that are identical in every column.
            String query = @" SELECT distinct o.OrderId,o.OrderNumber,p.FirstName || ' ' || p.LastName as PatientName, u.FirstName || ' ' || u.LastName as PratitionerName, 
   COALESCE(u.Line1, '') || COALESCE(u.Line2, '') || COALESCE(u.Line3, '') || ' ' || COALESCE(u.City, '') || ' ' || COALESCE(u.StateOrProvince, '') || ' ' || COALESCE(u.Country, '') || ' ' || COALESCE(u.PostalCode, '') as PratitionerAddress,
   COALESCE(u.Phone1, '') as Phone,ss.Gender || CAST(ss.USSizes AS varchar(200)) as PatientShoeSize, 
   cast(p.DOB as date) as DOB, 
   o.ScanId, 
   cast(sc.CreatedDate as date) as ScanDate,
   p.Gender,
   CAST(p.Weight as varchar(200)) as Weight,
   COALESCE(p.Email, '') as Email,

   '##Chief Complaint##:' || COALESCE(COALESCE(lml1.""VALUE"",cfc.""VALUE""),'') ||  
       
	    '##Left Foot Chief Complaint##:' ||
	   Case 
	     When ed_L.ArchHeightNWBId = 1 Then COALESCE(lml2.""VALUE"",'High Arch') 
	     When ed_L.ArchHeightNWBId = 2 Then COALESCE(lml2.""VALUE"",'Medium Arch') 
		 When ed_L.ArchHeightNWBId = 3 Then COALESCE(lml2.""VALUE"",'Low Arch') 
		 Else ''
	   END ||
	   
	   '##Left Foot Supination##:' ||
	   Case 
	     When ed_L.SupinationId = 1 Then COALESCE(lml3.""VALUE"",'Mild')
		 When ed_L.SupinationId = 2 Then COALESCE(lml3.""VALUE"",'Modrate')
		 When ed_L.SupinationId = 3 Then COALESCE(lml3.""VALUE"",'Severe')
		 Else ''
	   END ||  
	    
       '##Left Foot Ankle##:' ||
	   Case
	     When ed_L.AnkleId = 1 Then COALESCE(lml4.""VALUE"",'Adequate')
		 When ed_L.AnkleId = 2 Then COALESCE(lml4.""VALUE"",'Limited')  
		 Else ''
	   END ||

	   '##Left Foot Fore Foot Varus##:' ||
	    Case 
	     When ed_L.ForeFootVarusId = 1 Then COALESCE(lml5.""VALUE"",'Mild')
		 When ed_L.ForeFootVarusId = 2 Then COALESCE(lml5.""VALUE"",'Modrate')
		 When ed_L.ForeFootVarusId = 3 Then COALESCE(lml5.""VALUE"",'Severe')
		 Else ''
	   END ||

	   '##Left Foot Weight Bearing##:' ||
	   Case 
	     When ed_L.ArchHeightWBId = 1 Then COALESCE(lml6.""VALUE"",'High Arch') 
	     When ed_L.ArchHeightWBId = 2 Then COALESCE(lml6.""VALUE"",'Medium Arch') 
		 When ed_L.ArchHeightWBId = 3 Then COALESCE(lml6.""VALUE"",'Low Arch') 
		 Else ''
	   END ||

	   '##Left Foot Pronation##:' ||
	   Case 
	     When ed_L.PronationId = 1 Then COALESCE(lml7.""VALUE"",'Mild')
		 When ed_L.PronationId = 2 Then COALESCE(lml7.""VALUE"",'Modrate')
		 When ed_L.PronationId = 3 Then COALESCE(lml7.""VALUE"",'Severe')
		 Else ''
	   END ||

	   '##Left Foot General Foot Motion##:' || 
	    Case 
	     When ed_L.GeneralFootMotionId = 1 Then COALESCE(lml8.""VALUE"",'Normal')
		 When ed_L.GeneralFootMotionId = 2 Then COALESCE(lml8.""VALUE"",'Restricted')
		 When ed_L.GeneralFootMotionId = 3 Then COALESCE(lml8.""VALUE"",'Hypermobile')
		 Else ''
	   END ||

	   '##Left Foot Fore Foot Valgus##:' ||
	   Case 
	     When ed_L.ForeFootValgusId = 1 Then COALESCE(lml9.""VALUE"",'Mild')
		 When ed_L.ForeFootValgusId = 2 Then COALESCE(lml9.""VALUE"",'Modrate')
		 When ed_L.ForeFootValgusId = 3 Then COALESCE(lml9.""VALUE"",'Severe')
		 Else ''
	   END ||

	   '##Left Foot Gait##:' ||
	   Case 
	     When ed_L.GaitId = 1 Then COALESCE(lml10.""VALUE"",'Toe In')
		 When ed_L.GaitId = 2 Then COALESCE(lml10.""VALUE"",'Straight')
		 When ed_L.GaitId = 3 Then COALESCE(lml10.""VALUE"",'Toe Out')
		 Else ''
	   END ||  
	    

       '##Right Foot Chief Complaint##:' || 
	   Case 
	     When ed_R.ArchHeightNWBId = 1 Then COALESCE(lml11.""VALUE"",'High Arch') 
	     When ed_R.ArchHeightNWBId = 2 Then COALESCE(lml11.""VALUE"",'Medium Arch') 
		 When ed_R.ArchHeightNWBId = 3 Then COALESCE(lml11.""VALUE"",'Low Arch') 
		 Else ''
	   END ||
	   
	   '##Right Foot Supination##:' ||  
	   Case 
	     When ed_R.SupinationId = 1 Then COALESCE(lml12.""VALUE"",'Mild')
		 When ed_R.SupinationId = 2 Then COALESCE(lml12.""VALUE"",'Modrate')
		 When ed_R.SupinationId = 3 Then COALESCE(lml12.""VALUE"",'Severe')
		 Else ''
	   END ||

	   '##Right Foot Ankle##:' ||
	   Case
	     When ed_R.AnkleId = 1 Then COALESCE(lml13.""VALUE"",'Adequate')
		 When ed_R.AnkleId = 2 Then COALESCE(lml13.""VALUE"",'Limited')  
		 Else ''
	   END ||


	   '##Right Foot Fore Foot Varus##:' ||
	    Case 
	     When ed_R.ForeFootVarusId = 1 Then COALESCE(lml14.""VALUE"",'Mild')
		 When ed_R.ForeFootVarusId = 2 Then COALESCE(lml14.""VALUE"",'Modrate')
		 When ed_R.ForeFootVarusId = 3 Then COALESCE(lml14.""VALUE"",'Severe')
		 Else ''
	   END ||  
	    
       '##Right Foot Weight Bearing##:' ||
	   Case 
	     When ed_R.ArchHeightWBId = 1 Then COALESCE(lml15.""VALUE"",'High Arch') 
	     When ed_R.ArchHeightWBId = 2 Then COALESCE(lml15.""VALUE"",'Medium Arch') 
		 When ed_R.ArchHeightWBId = 3 Then COALESCE(lml15.""VALUE"",'Low Arch') 
		 Else ''
	   END ||


	   '##Right Foot Pronation##:' ||
	   Case 
	     When ed_R.PronationId = 1 Then COALESCE(lml16.""VALUE"",'Mild')
		 When ed_R.PronationId = 2 Then COALESCE(lml16.""VALUE"",'Modrate')
		 When ed_R.PronationId = 3 Then COALESCE(lml16.""VALUE"",'Severe')
		 Else ''
	   END ||

	   '##Right Foot General Foot Motion##:' ||
	    Case 
	     When ed_R.GeneralFootMotionId = 1 Then COALESCE(lml17.""VALUE"",'Normal')
		 When ed_R.GeneralFootMotionId = 2 Then COALESCE(lml17.""VALUE"",'Restricted')
		 When ed_R.GeneralFootMotionId = 3 Then COALESCE(lml17.""VALUE"",'Hypermobile')
		 Else ''
	   END ||

	   '##Right Foot Fore Foot Valgus##:' || 
	   Case 
	     When ed_R.ForeFootValgusId = 1 Then COALESCE(lml18.""VALUE"",'Mild')
		 When ed_R.ForeFootValgusId = 2 Then COALESCE(lml18.""VALUE"",'Modrate')
		 When ed_R.ForeFootValgusId = 3 Then COALESCE(lml18.""VALUE"",'Severe')
		 Else ''
	   END ||

	   '##Right Foot Gait##:' || 
	   Case 
	     When ed_R.GaitId = 1 Then COALESCE(lml19.""VALUE"",'Toe In')
		 When ed_R.GaitId = 2 Then COALESCE(lml19.""VALUE"",'Straight')
		 When ed_R.GaitId = 3 Then COALESCE(lml19.""VALUE"",'Toe Out')
		 Else ''
	   END ||

	   '##Examination Note##:' ||
	    Cast(COALESCE(e.Note,'') as varchar(8000))  as ExamFinding,
       '##Date Submitted##:' || cast(o.OrderDate as date) || '' || 
       '##Order ID##:' || COALESCE(o.OrderNumber,'') || '' ||
       '##Category##:' || COALESCE(COALESCE(fpl.WebProductName,fp.WebProductName),COALESCE(COALESCE(opl.WebProductName,op.WebProductName),COALESCE(COALESCE(tpl.WebProduct,tp.WebProduct),COALESCE(otp.WebProduct,'')))) || '' || 
       '##Product##:' || COALESCE(COALESCE(fpl.ProductDesc,fp.ProductDesc),COALESCE(COALESCE(opl.ProductDesc,op.ProductDesc),COALESCE(COALESCE(tpl.ProductDesc,tp.ProductDesc),COALESCE(COALESCE(otpl.ProductDesc,otp.ProductDesc),'')))) || '' || 
       '##Quantity##:' || CAST(od.Quantity AS varchar(3)) || '' || 
       '##Thickness##:' ||  COALESCE(od.ThicknessName,'') || ''
         as OrderDetails,
        '##Category##:' || COALESCE(COALESCE(fpl.WebProductName,fp.WebProductName),COALESCE(COALESCE(opl.WebProductName,op.WebProductName),COALESCE(COALESCE(tpl.WebProduct,tp.WebProduct),COALESCE(otp.WebProduct,'')))) || '' || 
        '##Product##:' || COALESCE(COALESCE(fpl.ProductDesc,fp.ProductDesc),COALESCE(COALESCE(opl.ProductDesc,op.ProductDesc),COALESCE(COALESCE(tpl.ProductDesc,tp.ProductDesc),COALESCE(COALESCE(otpl.ProductDesc,otp.ProductDesc),'')))) || '' || 
       '##Quantity##:' || CAST(od.Quantity AS varchar(3))  || '' ||  
       '##Thickness##:' ||  COALESCE(od.ThicknessName,'') || ''
       as orderDetails1,
    

       '##TopCover##:' || 
        COALESCE(COALESCE(opl.TopcoverLengthNameDesc,op.TopcoverLengthNameDesc),'') || IIF(COALESCE(opl.TopcoverLengthNameDesc ,op.TopcoverLengthNameDesc) is null,'',',') ||
        COALESCE(COALESCE(otcl.TopcoverName,otc.TopcoverName),'') 
         as OrderOptions,
   COALESCE(o.OrderNotes,'')  as OrderNotes,
   COALESCE(COALESCE(adl.AddModName,ad.AddModName),'') || '--' || COALESCE(COALESCE(oAddModl.""VALUE"",oAddMod.""VALUE""),'') || '{newline}' as AddModsOptions
  FROM ""ORDER"" o


    inner join ""USER"" u on o.UserId = u.UserId
    inner join OrderDetail od on o.OrderId = od.OrderId

    left join Patient p on o.PatientId = p.PatientId
    left join ShoeSize ss on p.ShoeSizeId = ss.Id
    left join Scan sc on o.ScanId = sc.ScanId

    left join FootwearProduct fp on od.ProductId = fp.ProductId

    left join FootwearProductLanguage fpl on fpl.FootwearProductId = fp.ProductId and fpl.Lang = '@lang'
    left join OrthoticProduct op on od.ProductId = op.ProductId

    left join OrthoticProductLanguage opl on opl.ProductId = op.ProductId and opl.Lang = '@lang'
    left join TorsaliaProduct tp on od.ProductId = tp.ProductId

    left join TorsaliaProductLanguage tpl on tpl.ProductId = tp.ProductId and tpl.Lang = '@lang'
    left join OtherProduct otp on od.ProductId = otp.ProductId

    left join OtherProductLanguage otpl on otpl.ProductId = otp.ProductId and otpl.Lang = '@lang'

  left join Examination e On o.ScanId = e.ScanId and e.DeletionCode <> 2
  left join ChiefComplaint cfc On e.ChiefComplaintId = cfc.Id
  left join ExaminationDetails ed_L On e.LeftId = ed_L.Id
  left join ExaminationDetails ed_R On e.RightId = ed_R.Id
  left join OrthoticTopCover otc On od.TopCoverId = otc.OrthoticTopcoverId
  left join OrthoticTopCoverLanguage otcl On otcl.OrthoticTopcoverId = otc.OrthoticTopcoverId and otcl.Lang = '@lang'
  left join OrderDetailAddMod odAddMod On od.OrderDetailId = odAddMod.OrderDetailId

  left join AddMod ad On odAddMod.AddModId = ad.AddModId
  left join AddModLanguage adl On adl.AddModId = ad.AddModId and adl.Lang = '@lang'
  left join OrthoticAddMod oAddMod On odAddMod.AddModDetailId = oAddMod.AddModDetailId and odAddMod.AddModId = oAddMod.AddModId
  left join OrthoticAddModLanguage oAddModl On oAddModl.AddModId = oAddMod.AddModId and oAddModl.AddModDetailId = oAddMod.AddModDetailId and oAddModl.Lang = '@lang'


  left join LookupMappingLanguage lml1 On lml1.TableName = 'ChiefComplaint' and lml1.FieldName = 'VALUE' and cfc.Id = lml1.SourceIntId and lml1.Lang = '@lang'
  left join LookupMappingLanguage lml2 On lml2.TableName = 'ArchHeight' and lml2.FieldName = 'VALUE' and ed_L.ArchHeightNWBId = lml2.SourceIntId and lml2.Lang = '@lang'
  left join LookupMappingLanguage lml3 On lml3.TableName = 'Forefoot' and lml3.FieldName = 'VALUE' and ed_L.SupinationId = lml3.SourceIntId and lml3.Lang = '@lang'
  left join LookupMappingLanguage lml4 On lml4.TableName = 'Ankle' and lml4.FieldName = 'VALUE' and ed_L.AnkleId = lml4.SourceIntId and lml4.Lang = '@lang'
  left join LookupMappingLanguage lml5 On lml5.TableName = 'Forefoot' and lml5.FieldName = 'VALUE' and ed_L.ForeFootVarusId = lml5.SourceIntId and lml5.Lang = '@lang'
  left join LookupMappingLanguage lml6 On lml6.TableName = 'ArchHeight' and lml6.FieldName = 'VALUE' and ed_L.ArchHeightWBId = lml6.SourceIntId and lml6.Lang = '@lang'
  left join LookupMappingLanguage lml7 On lml7.TableName = 'Forefoot' and lml7.FieldName = 'VALUE' and ed_L.PronationId = lml7.SourceIntId and lml7.Lang = '@lang'
  left join LookupMappingLanguage lml8 On lml8.TableName = 'GeneralFootMotion' and lml8.FieldName = 'VALUE' and ed_L.GeneralFootMotionId = lml8.SourceIntId and lml8.Lang = '@lang'
  left join LookupMappingLanguage lml9 On lml9.TableName = 'Forefoot' and lml9.FieldName = 'VALUE' and ed_L.ForeFootValgusId = lml9.SourceIntId and lml9.Lang = '@lang'
  left join LookupMappingLanguage lml10 On lml10.TableName = 'Gait' and lml10.FieldName = 'VALUE' and ed_L.GaitId = lml10.SourceIntId and lml10.Lang = '@lang'

  left join LookupMappingLanguage lml11 On lml11.TableName = 'ArchHeight' and lml11.FieldName = 'VALUE' and ed_R.ArchHeightNWBId = lml11.SourceIntId and lml11.Lang = '@lang'
  left join LookupMappingLanguage lml12 On lml12.TableName = 'Forefoot' and lml12.FieldName = 'VALUE' and ed_R.SupinationId = lml12.SourceIntId and lml12.Lang = '@lang'
  left join LookupMappingLanguage lml13 On lml13.TableName = 'Ankle' and lml13.FieldName = 'VALUE' and ed_R.AnkleId = lml13.SourceIntId and lml13.Lang = '@lang'
  left join LookupMappingLanguage lml14 On lml14.TableName = 'Forefoot' and lml14.FieldName = 'VALUE' and ed_R.ForeFootVarusId = lml14.SourceIntId and lml14.Lang = '@lang'
  left join LookupMappingLanguage lml15 On lml15.TableName = 'ArchHeight' and lml15.FieldName = 'VALUE' and ed_R.ArchHeightWBId = lml15.SourceIntId and lml15.Lang = '@lang'
  left join LookupMappingLanguage lml16 On lml16.TableName = 'Forefoot' and lml16.FieldName = 'VALUE' and ed_R.PronationId = lml16.SourceIntId and lml16.Lang = '@lang'
  left join LookupMappingLanguage lml17 On lml17.TableName = 'GeneralFootMotion' and lml17.FieldName = 'VALUE' and ed_R.GeneralFootMotionId = lml17.SourceIntId and lml17.Lang = '@lang'
  left join LookupMappingLanguage lml18 On lml18.TableName = 'Forefoot' and lml18.FieldName = 'VALUE' and ed_R.ForeFootValgusId = lml18.SourceIntId and lml18.Lang = '@lang'
  left join LookupMappingLanguage lml19 On lml19.TableName = 'Gait' and lml19.FieldName = 'VALUE' and ed_R.GaitId = lml19.SourceIntId and lml19.Lang = '@lang'

  where o.OrderId = '@OrderId'; ".Replace("{newline}", Environment.NewLine);
            // Each placeholder is replaced as text, not bound as a parameter, so every value has
            // its single quotes doubled to stay inside the quoted SQL literal it lands in.
            // "@langdate" is listed before "@lang" so the longer token wins the match instead of
            // leaving "date" behind.
            return HelperDAC.ExecuteQuery(Regex.Replace(query, "@OrderId|@langdate|@lang", m =>
            {
                // The lambda runs once per match, so every '@lang' in the many language joins gets
                // the same value, and '@OrderId' in the WHERE clause gets the instance's id.
                string value;
                // A null OrderId becomes an empty string, so the WHERE clause matches no order and
                // an empty result comes back instead of an error.
                if (m.Value == "@OrderId") value = OrderId ?? "";
                else if (m.Value == "@langdate") value = langdate;
                else value = lang;
                // For example, an OrderId of ab'c becomes ab''c, which the database reads back as
                // ab'c inside the surrounding quotes.
                return value.Replace("'", "''");
            }));
        }



        /// <summary>
        /// Returns the same procedure's result as a DataSet with all rows, unlike SelectOne, which
        /// maps only the first row onto this instance.
        /// </summary>
        public System.Data.DataSet LoadOrderOne()
        {
            // This uses the same parameter name and type as SelectOne, so the two methods call
            // spOrderSelectOne in the same way.
            FbParameter[] parameters =
                       {
                            new FbParameter("@OrderIdd", FbDbType.VarChar,50)
                       };
            parameters[0].Value = OrderId;
            // The DataSet comes straight from HelperDAC. Nothing from it is copied onto this
            // instance.
            return HelperDAC.ExecSPWithParameters("spOrderSelectOne", parameters, true);
        }

        /// <summary>
        /// Loads one order by OrderId into this instance's properties. It returns true when the
        /// procedure yields a row and false when it yields none, in which case no property is
        /// changed. Any error is logged and rethrown as a plain Exception.
        /// </summary>
        public bool SelectOne()
        {
            FbCommand Mycommand = new FbCommand();
            HelperDAC.CreateCommand(Mycommand, "spOrderSelectOne", true);
            Mycommand.Parameters.Add("@OrderIdd", FbDbType.VarChar, 50).Value = OrderId;
            try
            {
                Mycommand.Connection.Open();
                // The reader is stored in the field before any row is read, so the finally block
                // can close it even when a later conversion throws.
                dreader = Mycommand.ExecuteReader();
                // Only the first row is mapped. Any further rows the procedure returns, such as
                // other order lines, are ignored.
                if (dreader.Read())
                {
                    // DBNull.ToString() returns an empty string, so a NULL text column becomes ""
                    // on the instance rather than null.
                    DoctorId = dreader["UserId"].ToString();
                    PatientId = dreader["PatientId"].ToString();
                    OrderDetailId = dreader["OrderDetailId"].ToString();
                    ScanId = dreader["ScanId"].ToString();
                    ProductId = dreader["ProductId"].ToString();
                    OrderNumber = dreader["OrderNumber"].ToString();
                    TrackNumber = dreader["TrackNumber"].ToString();
                    TopCoverId = dreader["TopCoverId"].ToString();
                    ThicknessName = dreader["ThicknessName"].ToString();
                    SpecialInstruction = dreader["SpecialInstruction"].ToString();
                    ManufacturingInstruction = dreader["ManufacturingInstruction"].ToString();
                    Product = dreader["Product"].ToString();
                    FullName = dreader["FullName"].ToString();
                    Doctor = dreader["Doctor"].ToString();
                    ShoeSize = dreader["ShoeSize"].ToString();
                    Gender = dreader["Gender"].ToString();
                    ProductId = dreader["ProductId"].ToString();
                    AccountNumber = dreader["AccountNumber"].ToString();
                    // Each numeric column is converted in its own try block. A NULL makes Convert
                    // throw on DBNull, and so does an unconvertible value. Either case stores 0
                    // for that one field and lets the rest of the row load.
                    try { Weight = (float)Convert.ToDouble(dreader["Weight"]); }
                    catch { Weight = 0; }
                    try { DeletionCode = Convert.ToInt16(dreader["DeletionCode"]); }
                    catch { DeletionCode = 0; }
                    try { ProductKind = Convert.ToInt16(dreader["ProductKind"]); }
                    catch { ProductKind = 0; }
                    try { AddModOption = Convert.ToInt16(dreader["AddModOption"]); }
                    catch { AddModOption = 0; }
                    // Quantity, UnitPrice and Freight pass through double and are narrowed to
                    // float, so a value needing more than about seven significant digits loses
                    // precision.
                    try { Quantity = (float)Convert.ToDouble(dreader["Quantity"]); }
                    catch { Quantity = 0; }
                    try { UnitPrice = (float)Convert.ToDouble(dreader["UnitPrice"]); }
                    catch { UnitPrice = 0; }
                    // OrderType, OrderStatus and ShipVia are read as Int32 to match the Integer
                    // parameters InsertOne sends.
                    try { OrderType = Convert.ToInt32(dreader["OrderType"]); }
                    catch { OrderType = 0; }
                    try { OrderStatus = Convert.ToInt32(dreader["OrderStatus"]); }
                    catch { OrderStatus = 0; }
                    try { Freight = (float)Convert.ToDouble(dreader["Freight"]); }
                    catch { Freight = 0; }
                    try { ShipVia = Convert.ToInt32(dreader["ShipVia"]); }
                    catch { ShipVia = 0; }
                    // The order and required dates are not guarded like the numbers above. A NULL
                    // there throws, and the error is logged and rethrown by the outer catch.
                    OrderDate = Convert.ToDateTime(dreader["OrderDate"]);
                    // If either of these dates throws, the properties assigned above keep their
                    // new values, so the instance is left partly loaded when the exception reaches
                    // the caller.
                    RequiredDate = Convert.ToDateTime(dreader["RequiredDate"]);
                    // A NULL shipped or sent date becomes DateTime.MinValue. Callers can compare
                    // against MinValue to tell that the date was not set.
                    ShippedDate = dreader["ShippedDate"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(dreader["ShippedDate"]);
                    SentDate = dreader["SentDate"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(dreader["SentDate"]);
                    return true;
                }
                // No row means no order matched OrderId, and this is reported as false rather than
                // as an exception.
                return false;
            }
            catch (SqlException ex)
            {
                // The full exception goes to the log before being rethrown, so its type and stack
                // are kept there even though the caller receives only the message.
                LoggerAsync.Current.LogError(ex);
                // Only the message is carried into the rethrown exception, so callers lose the
                // original exception type and stack trace.
                throw new Exception(ex.Message);
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                throw new Exception(ex.Message);
            }
            finally
            {
                // ExecuteReader may have failed before assigning the reader, or the reader may
                // hold one from an earlier call, so it is closed only when present and still open.
                if (dreader != null && !dreader.IsClosed)
                {
                    // The reader is closed before its connection, so the connection is no longer
                    // in use by the reader when it closes.
                    dreader.Close();
                }
                // The connection is closed in every path, including a false return and a rethrow.
                Mycommand.Connection.Close();
            }
        }

        /// <summary>
        /// Lists the orders for the instance's AccountNumber. The parameter is limited to 20
        /// characters, unlike the 50 used for ids.
        /// </summary>
        public System.Data.DataSet SelectAll()
        {
            // AccountNumber is sent as VarChar(20), so the value must fit in that size.
            FbParameter[] parameters =
                       {
                            new FbParameter("@AccountNumberr", FbDbType.VarChar,20)
                       };
            parameters[0].Value = AccountNumber;
            // The DataSet comes straight from HelperDAC. Nothing on this instance is changed.
            return HelperDAC.ExecSPWithParameters("spOrderSelectAll", parameters, true);
        }

        /// <summary>
        /// Loads every order tied to the instance's ScanId.
        /// </summary>
        public System.Data.DataSet SelectAllByScan()
        {
            // The procedure receives only ScanId, so ScanId must be set on the instance before the
            // call.
            FbParameter[] parameters =
                       {
                            new FbParameter("@ScanIdd", FbDbType.VarChar,50)
                       };
            parameters[0].Value = ScanId;
            // The DataSet comes straight from HelperDAC, the same way as in the other list
            // methods.
            return HelperDAC.ExecSPWithParameters("spOrderSelectAllByScan", parameters, true);
        }

        /// <summary>
        /// Inserts one order line from the instance's properties and returns HelperDAC's int
        /// result. OrderId must already hold the id InsertOne returned, because InsertOne does not
        /// store it on the instance.
        /// </summary>
        public int DetailInsertOne()
        {
            // Values are assigned below by array index, so this array and those assignments must
            // stay in the same order: index 0 is the line id and index 12 is AddModOption.
            FbParameter[] parameters =
                       {
                            new FbParameter("@OrderDetailId", FbDbType.VarChar,50),
                            new FbParameter("@OrderIdd", FbDbType.VarChar,50),
                            new FbParameter("@ProductIdd", FbDbType.VarChar,50),
                            new FbParameter("@ProductKindd",FbDbType.Integer),
                            new FbParameter("@UnitPricee",FbDbType.Float),
                            new FbParameter("@Qty",FbDbType.Integer),
                            new FbParameter("@TopCoverIdd",FbDbType.VarChar,50),
                            new FbParameter("@ThicknessNam", FbDbType.VarChar,50),
                            new FbParameter("@PatientIdd", FbDbType.VarChar,50),
                            new FbParameter("@ScanIdd", FbDbType.VarChar,50),
                            new FbParameter("@SpcInstruction", FbDbType.Text),
                            new FbParameter("@ManufInstruction", FbDbType.Text),
                            new FbParameter("@AddModOpt", FbDbType.SmallInt)
            };
            String detailid = Guid.NewGuid().ToString();         
            // The line id comes from the instance, so the caller must assign OrderDetailId before
            // inserting the line and reuse the same value for DetailAddModInsertOne.
            parameters[0].Value = OrderDetailId;
            // OrderId ties the line to its header. Each order can have several lines, and the
            // print query lists one row per line.
            parameters[1].Value = OrderId;
            parameters[2].Value = ProductId;
            // ProductKind is read back as Int16 by SelectOne but is sent here as an Integer
            // parameter.
            parameters[3].Value = ProductKind;
            parameters[4].Value = UnitPrice;
            // Quantity is a float on the model but is sent as an integer parameter, so a
            // fractional value will not be stored as given.
            parameters[5].Value = Quantity;
            // The print query joins TopCoverId to the top cover tables. An id with no match leaves
            // only the length part of the TopCover text.
            parameters[6].Value = TopCoverId;
            parameters[7].Value = ThicknessName;
            // PatientId and ScanId are stored again on the line, alongside the ids held on the
            // order header.
            parameters[8].Value = PatientId;
            parameters[9].Value = ScanId;
            // Both instruction fields go out as Text, which has no length limit in the parameter,
            // unlike the 50-character ids.
            parameters[10].Value = SpecialInstruction;
            parameters[11].Value = ManufacturingInstruction;
            // AddModOption is sent as SmallInt, matching the Int16 that SelectOne reads back.
            parameters[12].Value = AddModOption;
            
            // The result is HelperDAC's int, returned unchanged, as in DeleteOne and
            // DetailAddModInsertOne.
            return HelperDAC.ExecSPNonQueryWithParameters("spOrderDetailInsertOne", parameters, true);
        }

        public int DetailUpdateOne()
        {
            return 0;
        }

        /// <summary>
        /// Links one add-on modification to an existing order line. OrderDetailId, AddModId and
        /// AddModDetailId must all be set first, and the print query pairs AddModId with
        /// AddModDetailId when looking up the option text.
        /// </summary>
        public int DetailAddModInsertOne()
        {
            // Three parameters at indexes 0 to 2, filled below in the same order.
            FbParameter[] parameters =
                       {
                            new FbParameter("@OrderDetailIdd", FbDbType.VarChar,50),
                            new FbParameter("@AddModIdd", FbDbType.VarChar,50),
                            new FbParameter("@AddModDetailIdd", FbDbType.VarChar,50),
            };
            // Must equal the OrderDetailId used in DetailInsertOne for the line being extended, or
            // the add-on is attached to another line or to none.
            parameters[0].Value = OrderDetailId;
            parameters[1].Value = AddModId;
            parameters[2].Value = AddModDetailId;
            // Each call adds one add-on row, so a line with three add-ons needs three calls with
            // different AddModId and AddModDetailId pairs.
            return HelperDAC.ExecSPNonQueryWithParameters("spOrderDetailAddModInsertOne", parameters, true);
        }


        public int DetailAddModUpdateOne()
        {
            return 0;
        }

        /// <summary>
        /// Loads every order for the instance's PatientId.
        /// </summary>
        public System.Data.DataSet SelectAllByPatient()
        {
            // PatientId is the only input, so it must be set on the instance before the call.
            FbParameter[] parameters =
                       {
                            new FbParameter("@PatientIdd", FbDbType.VarChar,50)
                       };
            parameters[0].Value = PatientId;
            // The procedure name spPatientOrderSelectAll differs in pattern from the other order
            // procedures, so it must be kept as written.
            return HelperDAC.ExecSPWithParameters("spPatientOrderSelectAll", parameters, true);
        }

        /// <summary>
        /// Passes the instance's ScanId to spOrderScanSelectAll.
        /// </summary>
        public System.Data.DataSet SelectAllAssociatedScans()
        {
            // Sends the same single ScanId parameter as SelectAllByScan, but to a different
            // procedure.
            FbParameter[] parameters =
                       {
                            new FbParameter("@ScanIdd", FbDbType.VarChar,50)
                       };
            parameters[0].Value = ScanId;
            // The DataSet comes straight from HelperDAC, with no change to this instance.
            return HelperDAC.ExecSPWithParameters("spOrderScanSelectAll", parameters, true);
        }
      
        /// <summary>
        /// DoctorId is sent as the user id, together with OrderId, to fetch the mailing-label
        /// fields.
        /// </summary>
        public DataSet GetMailAddressInfo()
        {
            // The second parameter name starts with a lowercase letter, and it is passed to the
            // procedure exactly as written.
            FbParameter[] parameters =
                      {
                                new FbParameter("@UId",FbDbType.VarChar,50),
                                new FbParameter("@orderIdd",FbDbType.VarChar,50)
                      };
            // Both DoctorId and OrderId must be set first, for example by SelectOne, which fills
            // DoctorId from the order's UserId.
            parameters[0].Value = DoctorId;
            parameters[1].Value = OrderId;
            // Returns the DataSet from spGetMailLabelData without changing this instance.
            return HelperDAC.ExecSPWithParameters("spGetMailLabelData", parameters, true);
        }

    }
}
