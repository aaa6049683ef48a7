/*
 * An Entity Framework context that takes its connection string named Fdic2Container from
 * configuration and exposes the stored History rows.
 */
namespace Fdic2
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public class Fdic2Container : DbContext
    {
        public Fdic2Container()
            : base("name=Fdic2Container")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public DbSet<History> Histories { get; set; }
    }
}
