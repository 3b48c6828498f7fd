using System.Reflection;
using System.Runtime.InteropServices;

// 有關組件的一般資訊是由下列的屬性集
// 控制。更改這些屬性值可以修改
// 與組件相關的資訊。
[assembly: AssemblyTitle("UnboundedScreen")]
[assembly: AssemblyDescription("FREE Unbounded Screen")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Example Software Inc.")]
[assembly: AssemblyProduct("UnboundedScreen")]
[assembly: AssemblyCopyright("Copyright ©  2019")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// 將 ComVisible 設定為 false 會使得此組件中的類型
//對 COM 元件而言，透過 COM 公開
//請對此類型設定 true。
[assembly: ComVisible(false)]

//下列 GUID 為類型庫的識別碼
[assembly: Guid("50a9d07d-d131-43e9-808b-4a11040238fa")]

// 組件的版本資訊由下列四個值所組成: 
//
//      主要版本
//      次要版本 
//      組建編號
[assembly: AssemblyVersion("0.0.9.0")]
//      修訂編號
//
