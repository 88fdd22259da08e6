using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;

namespace miraDex
{
    public partial class Form1 : Form
    {

        private readonly string MultipleImagePaths;
        private readonly string OutputPath;
        private readonly string CentralizedAppLogPath;

        public Form1()
        {
            InitializeComponent();

            string[] cmdLnArgs = System.Environment.GetCommandLineArgs();
            if (cmdLnArgs.Length <= 3)
            {
                Console.WriteLine("No images were provided,  or parameters were incorrect. " + DateTime.Now.ToString());
                return;
            }

            MultipleImagePaths = cmdLnArgs[1];
            OutputPath = cmdLnArgs[2];
            CentralizedAppLogPath = cmdLnArgs[3];
            CreateCollageInGridFormat();
        }

        private void CreateCollageInGridFormat()
        {
            try
            {
                WriteToFile("Application started at " + DateTime.Now.ToString());

                if (!Directory.Exists(OutputPath))
                    Directory.CreateDirectory(OutputPath);

                var imagePaths = MultipleImagePaths.Contains(',') ? MultipleImagePaths.Split(',') : new string[] { MultipleImagePaths };
                var collageOutputPath = Path.Combine(OutputPath, String.Format("{0:yyyyMMddHHmmssfff}.png", DateTime.Now));

                int maxImagesPerRow = 4;
                int sep = 10; // Separator between images.

                // Get Parameters
                int imgCounts = imagePaths.Length;
                if (imgCounts <= maxImagesPerRow)
                    maxImagesPerRow = imgCounts;

                // Calculate columns, rows
                int rows = (int)Math.Ceiling(imgCounts / Convert.ToDecimal(maxImagesPerRow));

                if (!File.Exists(imagePaths[0]))
                {
                    WriteToFile("First image file not found: " + imagePaths[0]);
                    return;
                }

                //Read first image for the dimensions
                using (Image firstImg = Image.FromFile(imagePaths[0]))

                {
                    int imageWidth = firstImg.Width;
                    int imageHeight = firstImg.Height;

                    //Create collage
                    int collageWidth = (maxImagesPerRow * imageWidth) + ((maxImagesPerRow + 1) * sep);
                    int collageHeight = (rows * imageHeight) + ((rows + 1) * sep);

                    using (var bmpCollage = new Bitmap(collageWidth, collageHeight))
                    {
                        bmpCollage.SetResolution(100, 100);

                        using (var grCollage = Graphics.FromImage(bmpCollage))
                        {
                            grCollage.Clear(Color.White);
                            grCollage.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            grCollage.SmoothingMode = SmoothingMode.AntiAlias;
                            grCollage.PixelOffsetMode = PixelOffsetMode.HighQuality;
                            grCollage.CompositingQuality = CompositingQuality.HighQuality;

                            int posX = sep;
                            int posY = sep;
                            for (int i = 0; i < imgCounts; i++)
                            {
                                if (File.Exists(imagePaths[i]))
                                {
                                    using (Image img = Image.FromFile(imagePaths[i]))
                                    {
                                        grCollage.DrawImage(img, posX, posY, img.Width, img.Height);
                                    }
                                    posX += imageWidth + sep;

                                    //Line break
                                    if ((i + 1) % maxImagesPerRow == 0)
                                    {
                                        posX = sep;
                                        posY += imageHeight + sep; //add other rows
                                    }
                                }
                                else
                                {
                                    WriteToFile("Image file not found: " + imagePaths[i]);
                                    Console.WriteLine("Image file not found: " + imagePaths[i]);
                                }
                            }

                        }
                        using (Bitmap outputImg = bmpCollage.Clone(new Rectangle(0, 0, bmpCollage.Width, bmpCollage.Height), PixelFormat.Format8bppIndexed))
                        {
                            outputImg.Save(collageOutputPath, System.Drawing.Imaging.ImageFormat.Png);
                            Console.WriteLine("Cyvimex success");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Cyvimex failed");
                WriteToFile("Exception in function CreateCollageByGrid: " + ex.ToString());
            }
        }
        private void WriteToFile(string text)
        {
            Assembly assem = Assembly.GetExecutingAssembly();
            System.Version version = assem.GetName().Version;
            var path = Path.Combine(CentralizedAppLogPath, $"miraDex-v{version}.txt");
            using (StreamWriter writer = new StreamWriter(path, true))
            {
                writer.WriteLine(string.Format(text, DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt")));
                writer.Close();
            }
        }
    }
}
