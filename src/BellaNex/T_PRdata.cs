/*
 * Plain value struct grouping three doubles: freq, gain and Q.
 */
using System;
using System.Windows.Forms;

namespace BellaNex
{
    //パラメトリックフィルタのパラメータ保存用
    public struct T_PRdata
    {
        public Double freq;
        public Double gain;
        public Double Q;
    }
}
