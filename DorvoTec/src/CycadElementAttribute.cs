/*
 * Attribute that tags process-unit properties with an optional element-type string.
 * CycadElementTypeConverter filters properties against a parameterless instance of it.
 */
using System;

namespace DorvoTec
{
    /// <summary>
    /// 本类是用户自定义的属性类类型，Cycad中部分的表达所有过程单元的pResult过程会继承这个类
    /// </summary>
    public class CycadElementAttribute : Attribute
    {
        /// <summary>
        /// 构造函数，初始化参数
        /// </summary>
        public CycadElementAttribute()
        {
             
        }

        /// <param name="processElementType">表示过程元素的类型，如一个管道、一个反应器等</param>
        public CycadElementAttribute(string processElementType)
        {
            //构造函数
            this.processElementType = processElementType;
        }

        //用来记录过程单元的类型
        private string processElementType;


        /// <summary>
        /// 只读属性，需要使用get来获取内部参数的值
        /// </summary>
        public string ProcessElementType
        {
            // Read-only. The type can be set only through the string constructor, so the
            // parameterless constructor leaves it null.
            get
            {
                return processElementType;
            }
        }
    }
}
