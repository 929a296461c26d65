using System.IO;
using Services.DialogSavePath;
using Xunit;

namespace Services.Tests
{
    public class DialogSavePathTests
    {
        [Fact]
        public void APathIsRememberedPerCallerAndDialogAndForgottenWhenEmpty()
        {
            TestEnvironment.Ensure();
            DialogSavePathService.SavePath("/cases/one", typeof(DialogSavePathTests), typeof(File));
            DialogSavePathService.SavePath("/cases/two", typeof(DialogSavePathTests), typeof(Directory));
            try
            {
                Assert.Equal("/cases/one", DialogSavePathService.GetSavedPath(typeof(DialogSavePathTests), typeof(File)));
                Assert.Equal("/cases/two", DialogSavePathService.GetSavedPath(typeof(DialogSavePathTests), typeof(Directory)));
                Assert.Null(DialogSavePathService.GetSavedPath(typeof(TestEnvironment), typeof(File)));
            }
            finally
            {
                DialogSavePathService.SavePath(null, typeof(DialogSavePathTests), typeof(File));
                DialogSavePathService.SavePath("", typeof(DialogSavePathTests), typeof(Directory));
            }
            Assert.Null(DialogSavePathService.GetSavedPath(typeof(DialogSavePathTests), typeof(File)));
            Assert.Null(DialogSavePathService.GetSavedPath(typeof(DialogSavePathTests), typeof(Directory)));
        }
    }
}
