/*
 * Converts a PowerPoint file into one PNG image per slide through PowerPoint automation, reading
 * the source path from the second command-line argument and the output directory from the third.
 * Results are reported by overwriting a one-line status in PPT2PNG/ppt_temp under the working
 * directory, so a caller reads that file rather than an exit code. The old status file is deleted
 * first, so a stale result is not picked up. PowerPoint is started only for .ppt or .pptx input
 * and is quit in the finally block.
 */
using System;
using System.IO;
using PPTApplication = Microsoft.Office.Interop.PowerPoint.Application;
namespace PPT2PNG
{
    class Program
    {
        static void Main(string[] args)
        {
            // Declared outside the try so the finally block can reach it; it stays null on paths
            // that never start PowerPoint, so the null-conditional Quit is skipped there.
            PPTApplication pptApp = null;
            try
            {
                // 若PPT2PNG目录不存在则创建
                if(!Directory.Exists("PPT2PNG")) Directory.CreateDirectory("PPT2PNG");
                // 若PPT2PNG/ppt_temp存在则删除
                if (File.Exists("PPT2PNG/ppt_temp")) File.Delete("PPT2PNG/ppt_temp");
                // 若args为空
                if(args == null)
                {
                    // FileMode.Create truncates any earlier content, so the status file holds only
                    // the latest message.
                    FileStream fs1 = new FileStream("PPT2PNG/ppt_temp", FileMode.Create);
                    StreamWriter sw = new StreamWriter(fs1);
                    //开始写入
                    sw.WriteLine("args is  null");
                    //清空缓冲区
                    sw.Close();
                    //关闭流
                    fs1.Close();
                    return;
                }
                // 若args参数不为3
                if (args.Length != 3)
                {
                    FileStream fs1 = new FileStream("PPT2PNG/ppt_temp", FileMode.Create);
                    StreamWriter sw = new StreamWriter(fs1);
                    //开始写入
                    sw.WriteLine("args length is not 3");
                    //清空缓冲区
                    sw.Close();
                    //关闭流
                    fs1.Close();
                    return;
                }
                // args 0 是进程id args 1 是文件路径 args 2 是输出目录
                var filePath = args[1];
                // The first argument is never read here.
                var dir = args[2];
                // 判断文件是否存在
                if(File.Exists(filePath) == false)
                {
                    FileStream fs1 = new FileStream("PPT2PNG/ppt_temp", FileMode.Create);
                    StreamWriter sw = new StreamWriter(fs1);
                    //开始写入
                    sw.WriteLine("file not exist");
                    //清空缓冲区
                    sw.Close();
                    //关闭流
                    fs1.Close();
                    return;
                }
                // 如果dir已经存在则删除
                if(Directory.Exists(dir)) Directory.Delete(dir, true);
                // The output directory is recreated empty after the recursive delete, so images
                // from an earlier run are removed; this happens before the extension check, so an
                // unsupported file still empties it.
                Directory.CreateDirectory(dir);
                // 判断文件类型
                var extension = Path.GetExtension(filePath).ToLowerInvariant();
                if(extension == ".ppt" || extension == ".pptx")
                {
                    pptApp = new PPTApplication();
                    // 打开文件
                    var presentation = pptApp.Presentations.Open(filePath, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse);
                    // 如果打开失败
                    if (presentation == null)
                    {
                        FileStream fs1 = new FileStream("PPT2PNG/ppt_temp", FileMode.Create);
                        StreamWriter sw = new StreamWriter(fs1);
                        //开始写入
                        sw.WriteLine("ppt file open failed");
                        //清空缓冲区
                        sw.Close();
                        //关闭流
                        fs1.Close();
                        return;
                    }
                    // Keeps the text after the last slash or backslash, e.g. "C:\decks\Q.pptx"
                    // becomes "Q.pptx"; with no separator the index is -1, so +1 starts at 0 and
                    // the whole path is kept.
                    string name = filePath.Substring(filePath.LastIndexOfAny(new[] { '\\', '/' }) + 1);
                    // A dot is present because the extension check passed, so "Q.pptx" becomes
                    // "Q".
                    name = name.Substring(0, name.LastIndexOf('.'));
                    // The Slides collection is 1-based, so the loop runs from 1 to Count
                    // inclusive.
                    for (int i = 1; i <= presentation.Slides.Count; i++)
                    {
                        // D3 zero-pads the slide number, so slide 7 of "Q" is written as
                        // dir/Q007.png and names sort in slide order up to 999.
                        presentation.Slides[i].Export(dir + "/" + name + i.ToString("D3") + ".png", "png", 0, 0);
                    }
                    // 关闭文件
                    presentation.Close();
                    // "success" is written only after every slide has been exported and the
                    // presentation closed.
                    FileStream fs = new FileStream("PPT2PNG/ppt_temp", FileMode.Create);
                    StreamWriter streamWriter = new StreamWriter(fs);
                    //开始写入
                    streamWriter.WriteLine("success");
                    //清空缓冲区
                    streamWriter.Close();
                    //关闭流
                    fs.Close();
                }
                else
                {
                    FileStream fs1 = new FileStream("PPT2PNG/ppt_temp", FileMode.Create);
                    StreamWriter sw = new StreamWriter(fs1);
                    //开始写入
                    sw.WriteLine("file type not supported");
                    //清空缓冲区
                    sw.Close();
                    //关闭流
                    fs1.Close();
                }
            }
            catch(Exception e)
            {
                // The message goes both to the console and, prefixed with "error: ", to the status
                // file.
                Console.WriteLine("异常出错： " + e.Message);
                FileStream fs1 = new FileStream("PPT2PNG/ppt_temp", FileMode.Create);
                StreamWriter sw = new StreamWriter(fs1);
                //开始写入
                sw.WriteLine("error: " + e.Message);
                //清空缓冲区
                sw.Close();
                //关闭流
                fs1.Close();
                // Returning still runs the finally block, which quits PowerPoint if it was
                // started.
                return;
            }
            finally
            {
                // 退出PowerPoint
                pptApp?.Quit();
            }
        }
    }
}
