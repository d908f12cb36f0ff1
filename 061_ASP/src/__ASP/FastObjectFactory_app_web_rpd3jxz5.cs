/*
 * Holds a factory method that returns a new instance of the redirect page class.
 */
namespace __ASP {
internal class FastObjectFactory_app_web_rpd3jxz5 {

    private FastObjectFactory_app_web_rpd3jxz5() {
    }

    private static object Create_ASP_configuration_itassetdataplatform_default_aspx() {
        return new ASP.configuration_itassetdataplatform_default_aspx();
    }
}
}
