using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using DataAccess;
using System.Data;
using welvario.logger;
using OrderingSystem.Models;
using OrderingSystem.Repositories.Interfaces;
using Microsoft.SqlServer.Server;
using System.Data.SqlClient;
using OrderingSystem.DataAccess.Repositories.Classes;
using OrderingSystem.Services.Interfaces;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        #region
        public List<ORTHOTICPRODUCT> GetOrthoticProducts(int categoryID, string webProductID)
        {
#if DEBUG
            logInterface.log("GetOrthoticProducts called for all products");
#endif
            List<ORTHOTICPRODUCT> orthoticList = new List<ORTHOTICPRODUCT>();
            using (IUnitOfWork uow = GetUnitOfWork())
            {
                var orthoticProdData = (from op in uow.OrthoticProducts.GetAll().Where(a => a.WEBPRODUCTID == webProductID
                                        && a.ORTHOTICAPPLICATIONGROUPID == categoryID).OrderBy(t => t.WEBPRODUCTID)
                                             join opLang in uow.OrthproticLanuages.GetAll().Where(lang => lang.LANGUAGEID == CurrentLanguageHeader.LanguageId)
                                             on op.WEBPRODUCTID equals opLang.WEBPRODUCTID into langJoin
                                             from l in langJoin.DefaultIfEmpty()
                                             select new { OrthoticProd = op, opLang = l }
                                             ).ToList();
                var query1 = orthoticProdData.Select(op =>
                                       {
                                           if (op.OrthoticProd == null || op.opLang == null)
                                           {
                                               return op.OrthoticProd;
                                           }
                                           op.OrthoticProd.WEBPRODUCTNAME = !string.IsNullOrEmpty(op.opLang?.WEBPRODUCTNAME)
                                                            ? op.opLang.WEBPRODUCTNAME : op.OrthoticProd.WEBPRODUCTNAME;
                                           op.OrthoticProd.ORTHOTICTYPEDESC = !string.IsNullOrEmpty(op.opLang?.ORTHOTICTYPEDESC)
                                                            ? op.opLang.ORTHOTICTYPEDESC : op.OrthoticProd.ORTHOTICTYPEDESC;
                                           return op.OrthoticProd;
                                       }).ToList();
                var query = (from p in query1.Select(t => new
                                        {
                                            t.WEBPRODUCTID,
                                            t.WEBPRODUCTNAME,
                                            t.ORTHOTICTYPE,
                                            t.ORTHOTICTYPEDESC,
                                            t.DISPLAYORDER
                                        }).Distinct()
                                        join q in uow.OrthoticProductImages.GetAll()
                                        on p.WEBPRODUCTID equals q.ORTHOTICIMAGEID into g
                                        from j in g
                                        orderby p.ORTHOTICTYPE, p.DISPLAYORDER, p.WEBPRODUCTNAME
                                        select new
                                        {
                                            p.WEBPRODUCTID,
                                            p.WEBPRODUCTNAME,
                                            p.ORTHOTICTYPEDESC,
                                            p.ORTHOTICTYPE,
                                            p.DISPLAYORDER,
                                            j.THUMBNAILIMAGE
                                        }).ToList();
                query.ForEach(p =>
                {
                    orthoticList.Add(new ORTHOTICPRODUCT
                    {
                        WEBPRODUCTID = p.WEBPRODUCTID,
                        WEBPRODUCTNAME = p.WEBPRODUCTNAME,
                        ORTHOTICTYPEDESC = p.ORTHOTICTYPEDESC,
                        ORTHOTICTYPE = p.ORTHOTICTYPE,
                        DISPLAYORDER = p.DISPLAYORDER,
                        THUMBNAILIMAGE = p.THUMBNAILIMAGE
                    });
                });
            }
            return orthoticList;
        }

        public List<FOOTWEARPRODUCT> GetFootwearProducts(int categoryID, string webProductID)
        {
#if DEBUG
            logInterface.log("GetFootwearProducts called for all products");
#endif
            List<FOOTWEARPRODUCT> footwearList = new List<FOOTWEARPRODUCT>();
            using (IUnitOfWork uow = GetUnitOfWork())
            {
                var footwearProdData = (from fp in uow.FootwearProducts.GetAll().Where(a => a.WEBPRODUCTID == webProductID
                                        && a.WEBPRODUCTGROUPID == categoryID).OrderBy(t => t.WEBPRODUCTID)
                                        join fpLang in uow.FootwearLanguages.GetAll().Where(lang => lang.LANGUAGEID == CurrentLanguageHeader.LanguageId)
                                        on fp.WEBPRODUCTID equals fpLang.WEBPRODUCTID into langJoin
                                        from l in langJoin.DefaultIfEmpty()
                                        select new { FootwearProd = fp, fpLang = l }
                                                             ).ToList();
                var query1 = footwearProdData.Select(fp =>
                             {
                                 fp.FootwearProd.PRODUCTMODELIDNAME = !string.IsNullOrEmpty(fp.fpLang?.PRODUCTMODELIDNAME)
                                                                ? fp.fpLang.PRODUCTMODELIDNAME : fp.FootwearProd.PRODUCTMODELIDNAME;
                                 fp.FootwearProd.WEBPRODUCTBRANDIDNAME = !string.IsNullOrEmpty(fp.fpLang?.WEBPRODUCTBRANDIDNAME)
                                                                ? fp.fpLang.WEBPRODUCTBRANDIDNAME : fp.FootwearProd.WEBPRODUCTBRANDIDNAME;
                                 fp.FootwearProd.COLORNAMEDESC = !string.IsNullOrEmpty(fp.fpLang?.COLORNAMEDESC)
                                                                ? fp.fpLang.COLORNAMEDESC : fp.FootwearProd.COLORNAMEDESC;
                                 fp.FootwearProd.PRODUCTGENDERDESC = !string.IsNullOrEmpty(fp.fpLang?.PRODUCTGENDERDESC)
                                                                ? fp.fpLang.PRODUCTGENDERDESC : fp.FootwearProd.PRODUCTGENDERDESC;
                                 fp.FootwearProd.SIZEDESC = !string.IsNullOrEmpty(fp.fpLang?.SIZEDESC)
                                                                ? fp.fpLang.SIZEDESC : fp.FootwearProd.SIZEDESC;
                                 fp.FootwearProd.WIDTHNAMEDESC = !string.IsNullOrEmpty(fp.fpLang?.WIDTHNAMEDESC)
                                                                ? fp.fpLang.WIDTHNAMEDESC : fp.FootwearProd.WIDTHNAMEDESC;
                                 fp.FootwearProd.FOOTWEARCATEGORYDESC = !string.IsNullOrEmpty(fp.fpLang?.FOOTWEARCATEGORYDESC)
                                                                ? fp.fpLang.FOOTWEARCATEGORYDESC : fp.FootwearProd.FOOTWEARCATEGORYDESC;
                                 fp.FootwearProd.CRSCOLORDESC = !string.IsNullOrEmpty(fp.fpLang?.CRSCOLORDESC)
                                                                ? fp.fpLang.CRSCOLORDESC : fp.FootwearProd.CRSCOLORDESC;
                                 fp.FootwearProd.FEATURES = !string.IsNullOrEmpty(fp.fpLang?.FEATURES)
                                            ? fp.fpLang.FEATURES : fp.FootwearProd.FEATURES;
                                 return fp.FootwearProd;
                             }).ToList();
                var query = (from p in query1.Select(t => new
                        {
                            t.WEBPRODUCTID,
                            t.PRODUCTMODELIDNAME,
                            t.WEBPRODUCTBRANDIDNAME,
                            t.WEBPRODUCTBRANDID,
                            t.COLORNAME,
                            t.DEFAULTCOLOR,
                            t.WEBPRODUCTCOLORID,
                            t.PRODUCTGENDER,
                            t.PRODUCTGENDERDESC,
                            t.SHOESIZEID,
                            t.USSIZE,
                            t.EURSIZE,
                            t.SIZEDESC,
                            t.WIDTHNAME,
                            t.WIDTHNAMEDESC,
                            t.FOOTWEARCATEGORY,
                            t.FOOTWEARCATEGORYDESC,
                            t.COLORNAMEDESC
                        }).Distinct()
                        join q in uow.FootwearProductImages.GetAll()
                        on p.WEBPRODUCTCOLORID equals q.WEBPRODUCTCOLORID into g
                        from j in g
                        orderby p.WEBPRODUCTBRANDIDNAME, p.PRODUCTMODELIDNAME, Guid.Parse(p.WEBPRODUCTID), p.COLORNAME
                        select new
                        {
                            p.WEBPRODUCTID,
                            p.PRODUCTMODELIDNAME,
                            p.WEBPRODUCTBRANDIDNAME,
                            p.WEBPRODUCTBRANDID,
                            p.COLORNAME,
                            p.DEFAULTCOLOR,
                            p.PRODUCTGENDER,
                            p.PRODUCTGENDERDESC,
                            p.SHOESIZEID,
                            p.USSIZE,
                            p.EURSIZE,
                            p.SIZEDESC,
                            p.WIDTHNAME,
                            p.WIDTHNAMEDESC,
                            p.FOOTWEARCATEGORY,
                            p.FOOTWEARCATEGORYDESC,
                            p.COLORNAMEDESC,
                            j.THUMBNAILIMAGE1
                        }).ToList();
                List<ProductFilter> productFilters = new List<ProductFilter>
                {
                    new ProductFilter
                    {
                        Id = categoryID.ToString(),
                        Tag = query.Select(s => new FOOTWEARPRODUCT
                        {
                            WEBPRODUCTID = s.WEBPRODUCTID,
                            PRODUCTMODELIDNAME = s.PRODUCTMODELIDNAME,
                            WEBPRODUCTBRANDIDNAME = s.WEBPRODUCTBRANDIDNAME,
                            WEBPRODUCTBRANDID = s.WEBPRODUCTBRANDID,
                            COLORNAME = s.COLORNAME,
                            DEFAULTCOLOR = s.DEFAULTCOLOR,
                            PRODUCTGENDER = s.PRODUCTGENDER,
                            PRODUCTGENDERDESC = s.PRODUCTGENDERDESC,
                            SHOESIZEID = s.SHOESIZEID,
                            USSIZE = s.USSIZE,
                            EURSIZE = s.EURSIZE,
                            SIZEDESC = s.SIZEDESC,
                            WIDTHNAME = s.WIDTHNAME,
                            WIDTHNAMEDESC = s.WIDTHNAMEDESC,
                            FOOTWEARCATEGORY = s.FOOTWEARCATEGORY,
                            FOOTWEARCATEGORYDESC = s.FOOTWEARCATEGORYDESC,
                            COLORNAMEDESC = s.COLORNAMEDESC,
                            THUMBNAILIMAGE = s.THUMBNAILIMAGE1
                        }).ToList()
                    }
                };

                switch (categoryID)
                {
                    case 20:
                        footwearList = productFilters.Where(f => f.Id == "20").FirstOrDefault().Tag;
                        break;
                    case 21:
                        footwearList = productFilters.Where(f => f.Id == "21").FirstOrDefault().Tag;
                        break;
                    case 22:
                        footwearList = productFilters.Where(f => f.Id == "22").FirstOrDefault().Tag;
                        break;
                    case 23:
                        footwearList = productFilters.Where(f => f.Id == "23").FirstOrDefault().Tag;
                        break;
                    case 24:
                        footwearList = productFilters.Where(f => f.Id == "24").FirstOrDefault().Tag;
                        break;
                    case 25:
                        footwearList = productFilters.Where(f => f.Id == "25").FirstOrDefault().Tag;
                        break;
                }
            }
            return footwearList;
        }

        public List<TORSALIAPRODUCT> GetTorsaliaProducts(int categoryID, string webProductID)
        {
#if DEBUG
            logInterface.log("GetTorsaliaProducts called");
#endif
            List<TORSALIAPRODUCT> torsaliaList = new List<TORSALIAPRODUCT>();

            using (IUnitOfWork uow = GetUnitOfWork())
            {
                var torsaliaProdData = (from fp in uow.TorsaliaProducts.GetAll().Where(a =>
                                         a.THERACATEGORYID == categoryID).OrderBy(t => t.WEBPRODUCTID)
                                         join fpLang in uow.TorsaliaLanguages.GetAll().Where(lang => lang.LANGUAGEID == CurrentLanguageHeader.LanguageId)
                                         on fp.WEBPRODUCTID equals fpLang.WEBPRODUCTID into langJoin
                                         from l in langJoin.DefaultIfEmpty()
                                         select new { TorsaliaProd = fp, tfLang = l }
                                ).ToList();

                var query1 = torsaliaProdData.Select(tf =>
                             {
                                 tf.TorsaliaProd.WEBPRODUCT = !string.IsNullOrEmpty(tf.tfLang?.WEBPRODUCT)
                                                                ? tf.tfLang.WEBPRODUCT : tf.TorsaliaProd.WEBPRODUCT;
                                 tf.TorsaliaProd.PRODUCTGENDERDESC = !string.IsNullOrEmpty(tf.tfLang?.PRODUCTGENDERDESC)
                                                                ? tf.tfLang.PRODUCTGENDERDESC : tf.TorsaliaProd.PRODUCTGENDERDESC;
                                 return tf.TorsaliaProd;
                             }).ToList();

                var query2 = (from p in query1.Select(t => new
                        {
                            t.WEBPRODUCTID,
                            t.WEBPRODUCT,
                            t.DEFAULTCOLOR,
                            t.PRODUCTGENDER,
                            t.PRODUCTGENDERDESC,
                            t.WEBPRODUCTCOLORID
                        }).Distinct()
                        join q in uow.TorsaliaProductImages.GetAll()
                        on p.WEBPRODUCTCOLORID equals q.TORSALIACOLORID into g
                        from j in g
                        orderby p.PRODUCTGENDER, p.WEBPRODUCT
                        select new
                        {
                            p.WEBPRODUCTID,
                            p.WEBPRODUCT,
                            p.DEFAULTCOLOR,
                            p.PRODUCTGENDER,
                            p.PRODUCTGENDERDESC,
                            j.THUMBNAILIMAGE
                        }).ToList();

                query2.ForEach(a =>
                {
                    torsaliaList.Add(new TORSALIAPRODUCT { WEBPRODUCTID = a.WEBPRODUCTID, WEBPRODUCT = a.WEBPRODUCT, DEFAULTCOLOR = a.DEFAULTCOLOR, PRODUCTGENDER = a.PRODUCTGENDER, PRODUCTGENDERDESC = a.PRODUCTGENDERDESC, THUMBNAILIMAGE=a.THUMBNAILIMAGE });
                });
            }
            return torsaliaList;
        }

        public List<OTHERPRODUCT> GetOtherProducts(int categoryID, string productID)
        {
#if DEBUG
            logInterface.log("GetOtherProducts called for all products");
#endif
            List<OTHERPRODUCT> objectProducts = new List<OTHERPRODUCT>();
            using (IUnitOfWork uow = GetUnitOfWork())
            {
                var otherProdData = (from op in uow.OtherProducts.GetAll().Where(p => p.PRODUCTCATEGORYID == categoryID)
                                  join opLang in uow.OtherLanguages.GetAll().Where(lang => lang.LANGUAGEID == CurrentLanguageHeader.LanguageId)
                                  on op.PRODUCTID equals opLang.PRODUCTID into langJoin
                                  from l in langJoin.DefaultIfEmpty()
                                  select new { OtherProd = op, opLang = l }).ToList();
                objectProducts = otherProdData.Select(op =>
                                  {
                                      op.OtherProd.PRODUCTDESC = !string.IsNullOrEmpty(op.opLang?.PRODUCTDESC)
                                                                ? op.opLang.PRODUCTDESC : op.OtherProd.PRODUCTDESC;
                                      op.OtherProd.CATEGORYDESC = !string.IsNullOrEmpty(op.opLang?.CATEGORYDESC)
                                                                ? op.opLang.CATEGORYDESC : op.OtherProd.CATEGORYDESC;
                                      return op.OtherProd;
                                  }).ToList();
            }

            return objectProducts;
        }

        public List<FOOTWEARPRODUCT> GetSpeciallyAbledFootwearProducts(SEARCHITEM filter)
        {
#if DEBUG
            logInterface.log("GetSpeciallyAbledFootwearProducts called for all products");
#endif

            List<FOOTWEARPRODUCT> filteredProducts = new List<FOOTWEARPRODUCT>();
            using (IUnitOfWork uow = GetUnitOfWork())
            {
                var footwearProdData = (from fp in uow.FootwearProducts.GetAll().Where(a => ((filter.IsBrand && a.BRANDVIEW == true) || (filter.IsGeneral && a.WORLDVIEW == true) ||
                                                                     (filter.IsPro && a.PROVIEW == true) || (filter.IsEssentials && a.ESSENTIALSVIEW == true) ||
                                                                     (filter.IsClassic && a.CLASSICVIEW == true)) && a.TCSVISIBLE == "Yes").OrderBy(t => t.WEBPRODUCTID)
                                        join fpLang in uow.FootwearLanguages.GetAll().Where(lang => lang.LANGUAGEID == CurrentLanguageHeader.LanguageId)
                                        on fp.WEBPRODUCTID equals fpLang.WEBPRODUCTID into langJoin
                                        from l in langJoin.DefaultIfEmpty()
                                        select new { FootwearProd = fp, fpLang = l }
                                                             ).ToList();

                var query1 = footwearProdData.Select(fp =>
                             {
                                 if (fp.FootwearProd == null || fp.fpLang == null)
                                 {
                                     return fp.FootwearProd;
                                 }
                                 fp.FootwearProd.PRODUCTMODELIDNAME = !string.IsNullOrEmpty(fp.fpLang.PRODUCTMODELIDNAME)
                                                                ? fp.fpLang.PRODUCTMODELIDNAME : fp.FootwearProd.PRODUCTMODELIDNAME;
                                 fp.FootwearProd.WEBPRODUCTBRANDIDNAME = !string.IsNullOrEmpty(fp.fpLang.WEBPRODUCTBRANDIDNAME)
                                                                ? fp.fpLang.WEBPRODUCTBRANDIDNAME : fp.FootwearProd.WEBPRODUCTBRANDIDNAME;
                                 fp.FootwearProd.COLORNAMEDESC = !string.IsNullOrEmpty(fp.fpLang.COLORNAMEDESC)
                                                                ? fp.fpLang.COLORNAMEDESC : fp.FootwearProd.COLORNAMEDESC;
                                 fp.FootwearProd.PRODUCTGENDERDESC = !string.IsNullOrEmpty(fp.fpLang.PRODUCTGENDERDESC)
                                                                ? fp.fpLang.PRODUCTGENDERDESC : fp.FootwearProd.PRODUCTGENDERDESC;
                                 fp.FootwearProd.SIZEDESC = !string.IsNullOrEmpty(fp.fpLang.SIZEDESC)
                                                                ? fp.fpLang.SIZEDESC : fp.FootwearProd.SIZEDESC;
                                 fp.FootwearProd.WIDTHNAMEDESC = !string.IsNullOrEmpty(fp.fpLang.WIDTHNAMEDESC)
                                                                ? fp.fpLang.WIDTHNAMEDESC : fp.FootwearProd.WIDTHNAMEDESC;
                                 fp.FootwearProd.FOOTWEARCATEGORYDESC = !string.IsNullOrEmpty(fp.fpLang.FOOTWEARCATEGORYDESC)
                                                                ? fp.fpLang.FOOTWEARCATEGORYDESC : fp.FootwearProd.FOOTWEARCATEGORYDESC;
                                 fp.FootwearProd.CRSCOLORDESC = !string.IsNullOrEmpty(fp.fpLang.CRSCOLORDESC)
                                                                ? fp.fpLang.CRSCOLORDESC : fp.FootwearProd.CRSCOLORDESC;
                                 fp.FootwearProd.FEATURES = !string.IsNullOrEmpty(fp.fpLang.FEATURES)
                                            ? fp.fpLang.FEATURES : fp.FootwearProd.FEATURES;
                                 return fp.FootwearProd;
                             }).ToList();

                var catalogs = query1.Select(t => new
                        {
                            t.WEBPRODUCTID,
                            t.WEBPRODUCTCATALOG,
                            t.TCSVISIBLE
                        }).Where(p => p.TCSVISIBLE != "No").ToList();

                var query = (from p in query1.Select(t => new
                        {
                            t.WEBPRODUCTID,
                            t.PRODUCTMODELIDNAME,
                            t.WEBPRODUCTBRANDIDNAME,
                            t.WEBPRODUCTBRANDID,
                            t.COLORNAME,
                            t.DEFAULTCOLOR,
                            t.WEBPRODUCTCOLORID,
                            t.PRODUCTGENDER,
                            t.PRODUCTGENDERDESC,
                            t.SHOESIZEID,
                            t.USSIZE,
                            t.EURSIZE,
                            t.SIZEDESC,
                            t.WIDTHNAME,
                            t.WIDTHNAMEDESC,
                            t.FOOTWEARCATEGORY,
                            t.FOOTWEARCATEGORYDESC,
                            t.COLORNAMEDESC,
                            t.TCSVISIBLE
                        }).Distinct().Where(p => p.TCSVISIBLE != "No")
                        join q in uow.FootwearProductImages.GetAll()
                        on p.WEBPRODUCTCOLORID equals q.WEBPRODUCTCOLORID into g
                        from j in g
                        orderby p.WEBPRODUCTBRANDIDNAME, p.PRODUCTMODELIDNAME, Guid.Parse(p.WEBPRODUCTID), p.COLORNAME
                        select new
                        {
                            p.WEBPRODUCTID,
                            p.PRODUCTMODELIDNAME,
                            p.WEBPRODUCTBRANDIDNAME,
                            p.WEBPRODUCTBRANDID,
                            p.COLORNAME,
                            p.DEFAULTCOLOR,
                            p.PRODUCTGENDER,
                            p.PRODUCTGENDERDESC,
                            p.SHOESIZEID,
                            p.USSIZE,
                            p.EURSIZE,
                            p.SIZEDESC,
                            p.WIDTHNAME,
                            p.WIDTHNAMEDESC,
                            p.FOOTWEARCATEGORY,
                            p.FOOTWEARCATEGORYDESC,
                            p.COLORNAMEDESC,
                            j.THUMBNAILIMAGE1
                        }).ToList();

                List<ProductFilter> productFilters = new List<ProductFilter>
                {
                    new ProductFilter
                    {
                        Id = "20",
                        Tag = query.Select(s => new FOOTWEARPRODUCT
                        {
                            WEBPRODUCTID = s.WEBPRODUCTID,
                            WEBPRODUCTCATALOG = catalogs.Where(c => c.WEBPRODUCTID == s.WEBPRODUCTID).Select(c => c.WEBPRODUCTCATALOG).FirstOrDefault(),
                            PRODUCTMODELIDNAME = s.PRODUCTMODELIDNAME,
                            WEBPRODUCTBRANDIDNAME = s.WEBPRODUCTBRANDIDNAME,
                            WEBPRODUCTBRANDID = s.WEBPRODUCTBRANDID,
                            COLORNAME = s.COLORNAME,
                            DEFAULTCOLOR = s.DEFAULTCOLOR,
                            PRODUCTGENDER = s.PRODUCTGENDER,
                            PRODUCTGENDERDESC = s.PRODUCTGENDERDESC,
                            SHOESIZEID = s.SHOESIZEID,
                            USSIZE = s.USSIZE,
                            EURSIZE = s.EURSIZE,
                            SIZEDESC = s.SIZEDESC,
                            WIDTHNAME = s.WIDTHNAME,
                            WIDTHNAMEDESC = s.WIDTHNAMEDESC,
                            FOOTWEARCATEGORY = s.FOOTWEARCATEGORY,
                            FOOTWEARCATEGORYDESC = s.FOOTWEARCATEGORYDESC,
                            COLORNAMEDESC = s.COLORNAMEDESC,
                            THUMBNAILIMAGE = s.THUMBNAILIMAGE1
                        }).ToList()
                    }
                };

                filteredProducts = productFilters.Where(f => f.Id == "20").FirstOrDefault().Tag;
            }
            return filteredProducts;
        }
        #endregion

    }
}
