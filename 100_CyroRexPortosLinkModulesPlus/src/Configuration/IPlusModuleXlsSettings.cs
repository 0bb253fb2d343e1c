/*
 * Read-only XLS settings with separate export and import switches and one sheet name for each of
 * seven kinds: article categories, companies, Plus, order endpoints, receipts, stocks and VATs.
 */
namespace CyroRex.Portos.Link.Modules.Plus.Configuration;

internal interface IPlusModuleXlsSettings
{
    bool IsExportEnabled { get; }

    bool IsImportEnabled { get; }
    
    string ArticleCategoriesSheetName { get; }
    
    string CompaniesSheetName { get; }
        
    string PlusSheetName { get; }
                    
    string OrderEndpointsSheetName { get; }
                    
    string ReceiptsSheetName { get; }
                
    string StocksSheetName { get; }
            
    string VatsSheetName { get; }
}
