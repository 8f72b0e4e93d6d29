using System.Drawing;
using System.Diagnostics;
using System.Reflection;
using System.Resources;
using System.Globalization;

/// <summary>
///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
/// </summary>
// Этот класс был автоматически создан классом StronglyTypedResourceBuilder
// с помощью таких средств, как ResGen или Visual Studio.
// Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
// с параметром /str или перестройте свой проект VS.
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class UiResources {

    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    internal static global::System.Resources.ResourceManager GetResourceManager() {
        if (object.ReferenceEquals(resourceMan, null)) {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(ResourceLookup.GetResourceString(631229036), typeof(UiResources).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }

    /// <summary>
    ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
    ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
    /// </summary>
    internal static global::System.Globalization.CultureInfo GetCulture() {
        return resourceCulture;
    }
    internal static void SetCulture(global::System.Globalization.CultureInfo culture) {
        resourceCulture = culture;
    }

    internal static string GetText1() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631228938), resourceCulture);
    }

    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap GetImage1() {
        object obj = GetResourceManager().GetObject(ResourceLookup.GetResourceString(631228957), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }

    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Icon.
    /// </summary>
    internal static System.Drawing.Icon GetIcon1() {
        object obj = GetResourceManager().GetObject(ResourceLookup.GetResourceString(631228966), resourceCulture);
        return ((System.Drawing.Icon)(obj));
    }

    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap GetImage2() {
        object obj = GetResourceManager().GetObject(ResourceLookup.GetResourceString(631228980), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }

    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap GetImage3() {
        object obj = GetResourceManager().GetObject(ResourceLookup.GetResourceString(631229381), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }

    internal static string GetText2() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631229386), resourceCulture);
    }

    internal static string GetText3() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631229419), resourceCulture);
    }

    internal static string GetText4() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631229335), resourceCulture);
    }

    internal static string GetText5() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631229360), resourceCulture);
    }

    internal static string GetText6() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631229267), resourceCulture);
    }

    internal static string GetText7() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631229299), resourceCulture);
    }

    internal static string GetText8() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631229200), resourceCulture);
    }

    internal static string GetText9() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631229233), resourceCulture);
    }

    internal static string GetText10() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223508), resourceCulture);
    }

    internal static string GetText11() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223543), resourceCulture);
    }

    internal static string GetText12() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223433), resourceCulture);
    }

    internal static string GetText13() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223469), resourceCulture);
    }

    internal static string GetText14() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223364), resourceCulture);
    }

    internal static string GetText15() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223388), resourceCulture);
    }

    internal static string GetText16() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223415), resourceCulture);
    }

    internal static string GetText17() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223325), resourceCulture);
    }

    internal static string GetText18() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223349), resourceCulture);
    }

    internal static string GetText19() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223760), resourceCulture);
    }

    internal static string GetText20() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223792), resourceCulture);
    }

    internal static string GetText21() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223689), resourceCulture);
    }

    internal static string GetText22() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223713), resourceCulture);
    }

    internal static string GetText23() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223621), resourceCulture);
    }

    internal static string GetText24() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223645), resourceCulture);
    }

    internal static string GetText25() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223658), resourceCulture);
    }

    internal static string GetText26() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223569), resourceCulture);
    }

    internal static string GetText27() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224000), resourceCulture);
    }

    internal static string GetText28() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224026), resourceCulture);
    }

    internal static string GetText29() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223936), resourceCulture);
    }

    internal static string GetText30() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223969), resourceCulture);
    }

    internal static string GetText31() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223882), resourceCulture);
    }

    internal static string GetText32() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223921), resourceCulture);
    }

    internal static string GetText33() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223840), resourceCulture);
    }

    internal static string GetText34() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224265), resourceCulture);
    }

    internal static string GetText35() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224314), resourceCulture);
    }

    internal static string GetText36() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224229), resourceCulture);
    }

    internal static string GetText37() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224130), resourceCulture);
    }

    internal static string GetText38() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224168), resourceCulture);
    }

    internal static string GetText39() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224074), resourceCulture);
    }

    internal static string GetText40() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224119), resourceCulture);
    }

    internal static string GetText41() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222483), resourceCulture);
    }

    internal static string GetText42() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222507), resourceCulture);
    }

    internal static string GetText43() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222400), resourceCulture);
    }

    internal static string GetText44() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222443), resourceCulture);
    }

    internal static string GetText45() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222364), resourceCulture);
    }

    internal static string GetText46() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222272), resourceCulture);
    }

    internal static string GetText47() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222314), resourceCulture);
    }

    internal static string GetText48() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222748), resourceCulture);
    }

    internal static string GetText49() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222656), resourceCulture);
    }

    internal static string GetText50() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222699), resourceCulture);
    }

    internal static string GetText51() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222613), resourceCulture);
    }

    internal static string GetText52() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222638), resourceCulture);
    }

    internal static string GetText53() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222542), resourceCulture);
    }

    internal static string GetText54() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222581), resourceCulture);
    }

    internal static string GetText55() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222999), resourceCulture);
    }

    internal static string GetText56() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223019), resourceCulture);
    }

    internal static string GetText57() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222934), resourceCulture);
    }

    internal static string GetText58() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222960), resourceCulture);
    }

    internal static string GetText59() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222885), resourceCulture);
    }

    internal static string GetText60() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222788), resourceCulture);
    }

    internal static string GetText61() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222810), resourceCulture);
    }

    internal static string GetText62() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631222844), resourceCulture);
    }

    internal static string GetText63() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223243), resourceCulture);
    }

    internal static string GetText64() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223258), resourceCulture);
    }

    internal static string GetText65() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223283), resourceCulture);
    }

    internal static string GetText66() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223178), resourceCulture);
    }

    internal static string GetText67() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223201), resourceCulture);
    }

    internal static string GetText68() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223224), resourceCulture);
    }

    internal static string GetText69() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223127), resourceCulture);
    }

    internal static string GetText70() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223138), resourceCulture);
    }

    internal static string GetText71() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223161), resourceCulture);
    }

    internal static string GetText72() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631223067), resourceCulture);
    }

    internal static string GetText73() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225547), resourceCulture);
    }

    internal static string GetText74() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225571), resourceCulture);
    }

    internal static string GetText75() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225473), resourceCulture);
    }

    internal static string GetText76() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225519), resourceCulture);
    }

    internal static string GetText77() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225411), resourceCulture);
    }

    internal static string GetText78() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225452), resourceCulture);
    }

    internal static string GetText79() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225355), resourceCulture);
    }

    internal static string GetText80() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225384), resourceCulture);
    }

    internal static string GetText81() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225808), resourceCulture);
    }

    internal static string GetText82() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225847), resourceCulture);
    }

    internal static string GetText83() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225749), resourceCulture);
    }

    internal static string GetText84() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225672), resourceCulture);
    }

    internal static string GetText85() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225699), resourceCulture);
    }

    internal static string GetText86() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225720), resourceCulture);
    }

    internal static string GetText87() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225627), resourceCulture);
    }

    internal static string GetText88() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225663), resourceCulture);
    }

    internal static string GetText89() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631226073), resourceCulture);
    }

    internal static string GetText90() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225988), resourceCulture);
    }

    internal static string GetText91() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631226014), resourceCulture);
    }

    internal static string GetText92() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631226037), resourceCulture);
    }

    internal static string GetText93() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225922), resourceCulture);
    }

    internal static string GetText94() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225958), resourceCulture);
    }

    internal static string GetText95() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225857), resourceCulture);
    }

    internal static string GetText96() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225907), resourceCulture);
    }

    internal static string GetText97() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631226342), resourceCulture);
    }

    internal static string GetText98() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631226246), resourceCulture);
    }

    internal static string GetText99() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631226278), resourceCulture);
    }

    internal static string GetText100() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631226189), resourceCulture);
    }

    internal static string GetText101() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631226219), resourceCulture);
    }

    internal static string GetText102() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631226112), resourceCulture);
    }

    internal static string GetText103() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631226151), resourceCulture);
    }

    internal static string GetText104() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224513), resourceCulture);
    }

    internal static string GetText105() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224538), resourceCulture);
    }

    internal static string GetText106() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224568), resourceCulture);
    }

    internal static string GetText107() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224478), resourceCulture);
    }

    internal static string GetText108() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224504), resourceCulture);
    }

    internal static string GetText109() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224415), resourceCulture);
    }

    internal static string GetText110() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224444), resourceCulture);
    }

    internal static string GetText111() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224359), resourceCulture);
    }

    internal static string GetText112() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224779), resourceCulture);
    }

    internal static string GetText113() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224819), resourceCulture);
    }

    internal static string GetText114() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224740), resourceCulture);
    }

    internal static string GetText115() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224643), resourceCulture);
    }

    internal static string GetText116() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224695), resourceCulture);
    }

    internal static string GetText117() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224596), resourceCulture);
    }

    internal static string GetText118() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224627), resourceCulture);
    }

    internal static string GetText119() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225045), resourceCulture);
    }

    internal static string GetText120() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225058), resourceCulture);
    }

    internal static string GetText121() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224961), resourceCulture);
    }

    internal static string GetText122() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225004), resourceCulture);
    }

    internal static string GetText123() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224911), resourceCulture);
    }

    internal static string GetText124() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224937), resourceCulture);
    }

    internal static string GetText125() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224848), resourceCulture);
    }

    internal static string GetText126() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631224880), resourceCulture);
    }

    internal static string GetText127() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225298), resourceCulture);
    }

    internal static string GetText128() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225340), resourceCulture);
    }

    internal static string GetText129() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225253), resourceCulture);
    }

    internal static string GetText130() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225270), resourceCulture);
    }

    internal static string GetText131() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225163), resourceCulture);
    }

    internal static string GetText132() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225195), resourceCulture);
    }

    internal static string GetText133() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225103), resourceCulture);
    }

    internal static string GetText134() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631225134), resourceCulture);
    }

    internal static string GetText135() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219396), resourceCulture);
    }

    internal static string GetText136() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219409), resourceCulture);
    }

    internal static string GetText137() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219426), resourceCulture);
    }

    internal static string GetText138() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219328), resourceCulture);
    }

    internal static string GetText139() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219373), resourceCulture);
    }

    internal static string GetText140() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219267), resourceCulture);
    }

    internal static string GetText141() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219308), resourceCulture);
    }

    internal static string GetText142() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219208), resourceCulture);
    }

    internal static string GetText143() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219251), resourceCulture);
    }

    internal static string GetText144() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219665), resourceCulture);
    }

    internal static string GetText145() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219691), resourceCulture);
    }

    internal static string GetText146() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219595), resourceCulture);
    }

    internal static string GetText147() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219626), resourceCulture);
    }

    internal static string GetText148() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219535), resourceCulture);
    }

    internal static string GetText149() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219564), resourceCulture);
    }

    internal static string GetText150() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219459), resourceCulture);
    }

    internal static string GetText151() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219486), resourceCulture);
    }

    internal static string GetText152() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219508), resourceCulture);
    }

    internal static string GetText153() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219918), resourceCulture);
    }

    internal static string GetText154() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219937), resourceCulture);
    }

    internal static string GetText155() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219966), resourceCulture);
    }

    internal static string GetText156() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219865), resourceCulture);
    }

    internal static string GetText157() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219897), resourceCulture);
    }

    internal static string GetText158() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219804), resourceCulture);
    }

    internal static string GetText159() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219824), resourceCulture);
    }

    internal static string GetText160() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219735), resourceCulture);
    }

    internal static string GetText161() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219761), resourceCulture);
    }

    internal static string GetText162() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631220180), resourceCulture);
    }

    internal static string GetText163() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631220202), resourceCulture);
    }

    internal static string GetText164() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631220110), resourceCulture);
    }

    internal static string GetText165() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631220130), resourceCulture);
    }

    internal static string GetText166() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631220046), resourceCulture);
    }

    internal static string GetText167() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631220072), resourceCulture);
    }

    internal static string GetText168() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219971), resourceCulture);
    }

    internal static string GetText169() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631220002), resourceCulture);
    }

    internal static string GetText170() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218396), resourceCulture);
    }

    internal static string GetText171() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218428), resourceCulture);
    }

    internal static string GetText172() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218326), resourceCulture);
    }

    internal static string GetText173() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218347), resourceCulture);
    }

    internal static string GetText174() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218246), resourceCulture);
    }

    internal static string GetText175() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218269), resourceCulture);
    }

    internal static string GetText176() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218291), resourceCulture);
    }

    internal static string GetText177() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218199), resourceCulture);
    }

    internal static string GetText178() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218216), resourceCulture);
    }

    internal static string GetText179() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218627), resourceCulture);
    }

    internal static string GetText180() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218659), resourceCulture);
    }

    internal static string GetText181() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218565), resourceCulture);
    }

    internal static string GetText182() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218590), resourceCulture);
    }

    internal static string GetText183() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218620), resourceCulture);
    }

    internal static string GetText184() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218515), resourceCulture);
    }

    internal static string GetText185() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218548), resourceCulture);
    }

    internal static string GetText186() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218440), resourceCulture);
    }

    internal static string GetText187() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218472), resourceCulture);
    }

    internal static string GetText188() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218891), resourceCulture);
    }

    internal static string GetText189() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218918), resourceCulture);
    }

    internal static string GetText190() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218829), resourceCulture);
    }

    internal static string GetText191() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218863), resourceCulture);
    }

    internal static string GetText192() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218768), resourceCulture);
    }

    internal static string GetText193() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218813), resourceCulture);
    }

    internal static string GetText194() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218725), resourceCulture);
    }

    internal static string GetText195() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219139), resourceCulture);
    }

    internal static string GetText196() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219191), resourceCulture);
    }

    internal static string GetText197() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219108), resourceCulture);
    }

    internal static string GetText198() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219010), resourceCulture);
    }

    internal static string GetText199() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219044), resourceCulture);
    }

    internal static string GetText200() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631219071), resourceCulture);
    }

    internal static string GetText201() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218961), resourceCulture);
    }

    internal static string GetText202() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631218993), resourceCulture);
    }

    internal static string GetText203() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221456), resourceCulture);
    }

    internal static string GetText204() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221490), resourceCulture);
    }

    internal static string GetText205() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221402), resourceCulture);
    }

    internal static string GetText206() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221437), resourceCulture);
    }

    internal static string GetText207() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221321), resourceCulture);
    }

    internal static string GetText208() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221349), resourceCulture);
    }

    internal static string GetText209() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221249), resourceCulture);
    }

    internal static string GetText210() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221283), resourceCulture);
    }

    internal static string GetText211() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221310), resourceCulture);
    }

    internal static string GetText212() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221724), resourceCulture);
    }

    internal static string GetText213() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221739), resourceCulture);
    }

    internal static string GetText214() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221641), resourceCulture);
    }

    internal static string GetText215() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221672), resourceCulture);
    }

    internal static string GetText216() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221569), resourceCulture);
    }

    internal static string GetText217() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221608), resourceCulture);
    }

    internal static string GetText218() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221515), resourceCulture);
    }

    internal static string GetText219() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221567), resourceCulture);
    }

    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap GetImage4() {
        object obj = GetResourceManager().GetObject(ResourceLookup.GetResourceString(631222005), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }

    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap GetImage5() {
        object obj = GetResourceManager().GetObject(ResourceLookup.GetResourceString(631222010), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }

    internal static string GetText220() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221908), resourceCulture);
    }

    internal static string GetText221() {
        return GetResourceManager().GetString(ResourceLookup.GetResourceString(631221934), resourceCulture);
    }
}
