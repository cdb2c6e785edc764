/*
 * Stages a company registration and later promotes it. AddCompanyTemp copies a RegisterViewModel
 * and the given user id into a new CompanyTemp row. MoveToCompanyTable copies a staged row into
 * Companies and deletes it from CompanyTemps. Both write through the one ApplicationContext passed
 * to the constructor, so a row must be saved by AddCompanyTemp before it can be promoted.
 * AddCompanyTemp reports failure as false, while MoveToCompanyTable lets exceptions reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Web;
using EvneVan.Web.Models;
using EvneVan.Web.Models.DTO;

namespace EvneVan.Web.Commands
{
    public class Company
    {
        /// <summary>
        /// Shared by both methods; each call ends in its own SaveChanges on this context.
        /// </summary>
        ApplicationContext context;
        public Company(ApplicationContext context)
        {
            this.context = context;
        }
        /// <summary>
        /// Returns true only after SaveChanges succeeds; any exception from building, adding or
        /// saving is caught and turned into false.
        /// </summary>
        public bool AddCompanyTemp(RegisterViewModel model, string user)
        {
            try
            {
                // Every staged row starts with Status 1, which MoveToCompanyTable carries over
                // unchanged.
                var company = new CompanyTemp()
                {
                    CACNumber = model.CACNumber,
                    CertificateOfIncorporationId = model.CertificateOfIncorporationId,
                    CompanyName = model.CompanyName,
                    ContactPersonEmail = model.ContactPersonEmail,
                    ContactPersonName = model.ContactPersonName,
                    ContactPersonPhoneNumber = model.ContactPersonPhoneNumber,
                    BusinessAddress = model.BusinessAddress,
                    DateOfIncorporation = model.DateOfIncorporation,
                    BusinessAddressLocationCode = model.BusinessAddressLocationCode,
                    BusinessPhoneNumber = model.BusinessPhoneNumber,
                    LGAID = model.LGAID,
                    StateID = model.StateID,
                    Tin = model.Tin,
                    WareHouseAddress = model.WareHouseAddress,
                    Status = 1,
                    UserId = user,
                };
                context.CompanyTemps.Add(company);
                context.SaveChanges();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Copies every staged field and sets both timestamps from DateTime.Now, which is local
        /// server time.
        /// </summary>
        public bool MoveToCompanyTable(CompanyTemp companytemp)
        {
            try
            {
                Models.Company company = new Models.Company()
                {
                    BusinessAddress = companytemp.BusinessAddress,
                    BusinessAddressLocationCode = companytemp.BusinessAddressLocationCode,
                    CACNumber = companytemp.CACNumber,
                    CertificateOfIncorporationId = companytemp.CertificateOfIncorporationId,
                    CompanyName = companytemp.CompanyName,
                    ContactPersonEmail = companytemp.ContactPersonEmail,
                    ContactPersonName = companytemp.ContactPersonName,
                    ContactPersonPhoneNumber = companytemp.ContactPersonPhoneNumber,
                    BusinessPhoneNumber = companytemp.BusinessPhoneNumber,
                    DateOfIncorporation = companytemp.DateOfIncorporation,
                    LGAID = companytemp.LGAID,
                    StateID = companytemp.StateID,
                    Status = companytemp.Status,
                    Tin = companytemp.Tin,
                    UserId = companytemp.UserId,
                    WareHouseAddress = companytemp.WareHouseAddress,
                    DateCreated = DateTime.Now,
                    DateLastModified = DateTime.Now,
                };
                // remove the record in the temp table.
                context.Companies.Add(company);
                context.CompanyTemps.Remove(companytemp);
                // One SaveChanges commits the insert and the delete together, so after success the
                // record sits only in Companies.
                context.SaveChanges();
                return true;
            }
            catch (Exception e)
            {
                // Rethrows with the original stack trace, so callers must handle failures
                // themselves.
                throw;
            }
        }
    }
}
