namespace TeltaTec.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан объемлющим классом ResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените свой файл ResX и снов запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public class Resource {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TeltaTec.Properties.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованный звуковой ресурс, аналогичный FlatbedLeft.
        /// </summary>
        public static System.IO.UnmanagedMemoryStream FlatbedLeft {
            get {
                return ResourceManager.GetStream("FlatbedLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный звуковой ресурс, аналогичный FlatbedReScanLeft.
        /// </summary>
        public static System.IO.UnmanagedMemoryStream FlatbedReScanLeft {
            get {
                return ResourceManager.GetStream("FlatbedReScanLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный звуковой ресурс, аналогичный FlatbedReScanRight.
        /// </summary>
        public static System.IO.UnmanagedMemoryStream FlatbedReScanRight {
            get {
                return ResourceManager.GetStream("FlatbedReScanRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный звуковой ресурс, аналогичный FlatbedRight.
        /// </summary>
        public static System.IO.UnmanagedMemoryStream FlatbedRight {
            get {
                return ResourceManager.GetStream("FlatbedRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный звуковой ресурс, аналогичный FlatbedUnknown.
        /// </summary>
        public static System.IO.UnmanagedMemoryStream FlatbedUnknown {
            get {
                return ResourceManager.GetStream("FlatbedUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный звуковой ресурс, аналогичный Left.
        /// </summary>
        public static System.IO.UnmanagedMemoryStream Left {
            get {
                return ResourceManager.GetStream("Left", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный звуковой ресурс, аналогичный Postural.
        /// </summary>
        public static System.IO.UnmanagedMemoryStream Postural {
            get {
                return ResourceManager.GetStream("Postural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный звуковой ресурс, аналогичный ReScanLeft.
        /// </summary>
        public static System.IO.UnmanagedMemoryStream ReScanLeft {
            get {
                return ResourceManager.GetStream("ReScanLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный звуковой ресурс, аналогичный ReScanRight.
        /// </summary>
        public static System.IO.UnmanagedMemoryStream ReScanRight {
            get {
                return ResourceManager.GetStream("ReScanRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный звуковой ресурс, аналогичный Right.
        /// </summary>
        public static System.IO.UnmanagedMemoryStream Right {
            get {
                return ResourceManager.GetStream("Right", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный звуковой ресурс, аналогичный Static.
        /// </summary>
        public static System.IO.UnmanagedMemoryStream Static {
            get {
                return ResourceManager.GetStream("Static", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный звуковой ресурс, аналогичный Unknown.
        /// </summary>
        public static System.IO.UnmanagedMemoryStream Unknown {
            get {
                return ResourceManager.GetStream("Unknown", resourceCulture);
            }
        }
    }
}
