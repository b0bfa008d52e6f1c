using System;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Briradex.Tools.MarkupConverter
{
    public class STAMarkupConverter
    {
        MarkupConverter markupConverter = new MarkupConverter();

        public string ConvertRtfToHtml(string rtfText)
        {
            return Convert(rtfText, Conversion.RtfToHtml);
        }

        public string ConvertHtmlToRtf(string htmlText)
        {
            return Convert(htmlText, Conversion.HtmlToRtf);
        }

        public string ConvertHtmlToXaml(string htmlText)
        {
            return Convert(htmlText, Conversion.HtmlToXaml);
        }

        public string ConvertXamlToHtml(string xamlText)
        {
            return Convert(xamlText, Conversion.XamlToHtml);
        }

        public string ConvertRtfToXaml(string rtfText)
        {
            return Convert(rtfText, Conversion.RtfToXaml);
        }

        public string ConvertXamlToRtf(string xamlText)
        {
            return Convert(xamlText, Conversion.XamlToRtf);
        }

        /// <summary>
        /// Runs the conversion on a new STA thread and blocks the caller until it ends; each call
        /// creates one thread. The result comes back through the shared data object, which is read
        /// only after Join; an error of the conversion comes back the same way and is thrown here.
        /// All calls on this object share one converter instance.
        /// </summary>
        private string Convert(string source, Conversion conversion)
        {
            // Converter needs to be in a STAThread to avoid to be a faulty state
            Thread thread = new Thread(data =>
            {
                try { ConvertInSTAThread(data); }
                catch (Exception error) { ((ConvertThreadData)data).Error = error; }
            });
            ConvertThreadData threadData = new ConvertThreadData
            {
                InputText = source,
                Conversion = conversion
            };

            // The apartment state must be set before Start; it cannot be changed once the thread
            // runs.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start(threadData);

            // Waiting the end of the treatment
            thread.Join();

            if (threadData.Error != null)
                ExceptionDispatchInfo.Capture(threadData.Error).Throw();
            return threadData.OutputText;
        }

        /// <summary>
        /// Worker thread body; it writes the result into the data object the caller reads. The
        /// default branch is reached only by a value outside the six enum members.
        /// </summary>
        private void ConvertInSTAThread(object data)
        {
            ConvertThreadData threadData = data as ConvertThreadData;

            switch (threadData.Conversion)
            {
                case Conversion.RtfToHtml:
                    threadData.OutputText = this.markupConverter.ConvertRtfToHtml(threadData.InputText);
                    break;
                case Conversion.HtmlToRtf:
                    threadData.OutputText = this.markupConverter.ConvertHtmlToRtf(threadData.InputText);
                    break;
                case Conversion.HtmlToXaml:
                    threadData.OutputText = this.markupConverter.ConvertHtmlToXaml(threadData.InputText);
                    break;
                case Conversion.XamlToHtml:
                    threadData.OutputText = this.markupConverter.ConvertXamlToHtml(threadData.InputText);
                    break;
                case Conversion.XamlToRtf:
                    threadData.OutputText = this.markupConverter.ConvertXamlToRtf(threadData.InputText);
                    break;
                case Conversion.RtfToXaml:
                    threadData.OutputText = this.markupConverter.ConvertRtfToXaml(threadData.InputText);
                    break;
                default:
                    throw new NotSupportedException("Conversion not supported");
            }
        }

        private enum Conversion { HtmlToRtf, RtfToHtml, XamlToHtml, HtmlToXaml, XamlToRtf, RtfToXaml }

        private class ConvertThreadData
        {
            public string InputText { get; set; }
            public string OutputText { get; set; }
            public Conversion Conversion { get; set; }
            public Exception Error { get; set; }
        }
    }
}
