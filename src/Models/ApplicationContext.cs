using System.Data.Common;
using System.Data.Entity;
using EvneVan.Web.Models.Helper;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// The registry's database. Its tables and views come from App_Data/schema.sql, never from EF.
    /// </summary>
    public class ApplicationContext : DbContext
    {
        static ApplicationContext() { Database.SetInitializer<ApplicationContext>(null); }

        public ApplicationContext() : base("name=DefaultConnection") { }
        public ApplicationContext(DbConnection connection) : base(connection, true) { }

        public DbSet<AdminUser> AdminUsers { get; set; }
        public DbSet<AdminUserView> AdminUserViews { get; set; }
        public DbSet<AspNetRole> AspNetRoles { get; set; }
        public DbSet<AspNetUser> AspNetUsers { get; set; }
        public DbSet<AspNetUserRole> AspNetUserRoles { get; set; }
        public DbSet<AuditEvent> AuditEvents { get; set; }
        public DbSet<AuditTable> AuditTables { get; set; }
        public DbSet<Company> Companies { get; set; }
        public DbSet<CompanyProduct> CompanyProducts { get; set; }
        public DbSet<CompanyProductApprovalRequest> CompanyProductApprovalRequests { get; set; }
        public DbSet<CompanyProductApprovalRequestView> CompanyProductApprovalRequestViews { get; set; }
        public DbSet<CompanyProductBrand> CompanyProductBrands { get; set; }
        public DbSet<CompanyProductDemandNoteView> CompanyProductDemandNoteViews { get; set; }
        public DbSet<CompanyProductEReceipt> CompanyProductEReceipts { get; set; }
        public DbSet<CompanyProductEReceiptView> CompanyProductEReceiptViews { get; set; }
        public DbSet<CompanyProductInspection> CompanyProductInspections { get; set; }
        public DbSet<CompanyProductInspectionView> CompanyProductInspectionViews { get; set; }
        public DbSet<CompanyProductStandardCheckModel> CompanyProductStandardCheckModels { get; set; }
        public DbSet<CompanyProductView> CompanyProductViews { get; set; }
        public DbSet<CompanyTemp> CompanyTemps { get; set; }
        public DbSet<CompanyView> CompanyViews { get; set; }
        public DbSet<Document> Documents { get; set; }
        public DbSet<EmailTemplate> EmailTemplates { get; set; }
        public DbSet<CompanyProductItem> Items { get; set; }
        public DbSet<ManufacturerDetail> ManufacturerDetails { get; set; }
        public DbSet<ProductCategory> ProductCategories { get; set; }
        public DbSet<ProductType> ProductTypes { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // States and LGAs are only joined by the SQL views; the self-references of a category are not stored.
            modelBuilder.Ignore<State>();
            modelBuilder.Ignore<LGA>();
            modelBuilder.Entity<ProductCategory>().Ignore(x => x.ProductCategory1).Ignore(x => x.ProductCategory2);
            modelBuilder.Entity<CompanyTemp>().HasKey(x => x.CompanyID);
            modelBuilder.Entity<CompanyView>().HasKey(x => x.CompanyID);
            modelBuilder.Entity<CompanyProductView>().HasKey(x => x.CompanyProductID);
            modelBuilder.Entity<CompanyProductInspectionView>().HasKey(x => x.InspectionID);
        }
    }
}
