using System;

namespace GSImportController.Model
{
    /// <summary>
    /// 검진 정보.
    /// </summary>
    public class ExaminationInfo
    {
        /// <summary>
        /// 생성 일자.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// 삭제 코드.
        /// </summary>
        public short DeletionCode { get; set; }

        /// <summary>
        /// 검진 ID.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 발목.
        /// </summary>
        public int AnkleId { get; set; }

        /// <summary>
        /// 아치 유지만.
        /// </summary>
        public int ArchHeightWBId { get; set; }

        /// <summary>
        /// 회외.
        /// </summary>
        public int SupinationId { get; set; }

        /// <summary>
        /// 보행.
        /// </summary>
        public int GaitId { get; set; }

        /// <summary>
        /// 전족부 움직임.
        /// </summary>
        public int GeneralFootMotionId { get; set; }

        /// <summary>
        /// 전족부 내번굴절.
        /// </summary>
        public int ForeFootVarusId { get; set; }

        /// <summary>
        /// 발목.
        /// </summary>
        public string Ankle { get; set; }

        /// <summary>
        /// 아치 유지만.
        /// </summary>
        public string ArchHeightWB { get; set; }

        /// <summary>
        /// 회외.
        /// </summary>
        public string Supination { get; set; }

        /// <summary>
        /// 보행.
        /// </summary>
        public string Gait { get; set; }

        /// <summary>
        /// 전족부 움직임.
        /// </summary>
        public string GeneralFootMotion { get; set; }

        /// <summary>
        /// 전족부 내번굴절.
        /// </summary>
        public string ForeFootVarus { get; set; }

        /// <summary>
        /// 왼쪽 검진 ID.
        /// </summary>
        public string LeftId { get; set; }

        /// <summary>
        /// 왼쪽 발목.
        /// </summary>
        public int LeftAnkleId { get; set; }

        /// <summary>
        /// 왼쪽 아치 유지만.
        /// </summary>
        public int LeftArchHeightWBId { get; set; }

        /// <summary>
        /// 왼쪽 회외.
        /// </summary>
        public int LeftSupinationId { get; set; }

        /// <summary>
        /// 왼쪽 보행.
        /// </summary>
        public int LeftGaitId { get; set; }

        /// <summary>
        /// 왼쪽 전족부 움직임.
        /// </summary>
        public int LeftGeneralFootMotionId { get; set; }

        /// <summary>
        /// 왼쪽 전족부 내번굴절.
        /// </summary>
        public int LeftForeFootVarusId { get; set; }

        /// <summary>
        /// 왼쪽 발목.
        /// </summary>
        public string LeftAnkle { get; set; }

        /// <summary>
        /// 왼쪽 아치 유지만.
        /// </summary>
        public string LeftArchHeightWb { get; set; }

        /// <summary>
        /// 왼쪽 회외.
        /// </summary>
        public string LeftSupination { get; set; }

        /// <summary>
        /// 왼쪽 보행.
        /// </summary>
        public string LeftGait { get; set; }

        /// <summary>
        /// 왼쪽 전족부 움직임.
        /// </summary>
        public string LeftGeneralFootMotion { get; set; }

        /// <summary>
        /// 왼쪽 전족부 내번굴절.
        /// </summary>
        public string LeftForeFootVarus { get; set; }

        /// <summary>
        /// 오른쪽 검진 ID.
        /// </summary>
        public string RightId { get; set; }

        /// <summary>
        /// 오른쪽 발목.
        /// </summary>
        public int RightAnkleId { get; set; }

        /// <summary>
        /// 오른쪽 아치 유지만.
        /// </summary>
        public int RightArchHeightWBId { get; set; }

        /// <summary>
        /// 오른쪽 회외.
        /// </summary>
        public int RightSupinationId { get; set; }

        /// <summary>
        /// 오른쪽 보행.
        /// </summary>
        public int RightGaitId { get; set; }

        /// <summary>
        /// 오른쪽 전족부 움직임.
        /// </summary>
        public int RightGeneralFootMotionId { get; set; }

        /// <summary>
        /// 오른쪽 전족부 내번굴절.
        /// </summary>
        public int RightForeFootVarusId { get; set; }

        /// <summary>
        /// 오른쪽 발목.
        /// </summary>
        public string RightAnkle { get; set; }

        /// <summary>
        /// 오른쪽 아치 유지만.
        /// </summary>
        public string RightArchHeightWB { get; set; }

        /// <summary>
        /// 오른쪽 회외.
        /// </summary>
        public string RightSupination { get; set; }

        /// <summary>
        /// 오른쪽 보행.
        /// </summary>
        public string RightGait { get; set; }

        /// <summary>
        /// 오른쪽 전족부 움직임.
        /// </summary>
        public string RightGeneralFootMotion { get; set; }

        /// <summary>
        /// 오른쪽 전족부 내번굴절.
        /// </summary>
        public string RightForeFootVarus { get; set; }

        /// <summary>
        /// 스캔 ID.
        /// </summary>
        public string ScanId { get; set; }

        /// <summary>
        /// 메모.
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// 주요증상.
        /// </summary>
        public string ChiefComplaint { get; set; }

        /// <summary>
        /// 주요증상.
        /// </summary>
        public int ChiefComplaintId { get; set; }

        /// <summary>
        /// 아치 높이 비유지.
        /// </summary>
        public int ArchHeightNWBId { get; set; }

        /// <summary>
        /// 회내.
        /// </summary>
        public int PronationId { get; set; }

        /// <summary>
        /// 전족부 외번굴절.
        /// </summary>
        public int ForeFootValgusId { get; set; }

        /// <summary>
        /// 아치 높이 비유지.
        /// </summary>
        public string ArchHeightNWB { get; set; }

        /// <summary>
        /// 회내.
        /// </summary>
        public string Pronation { get; set; }

        /// <summary>
        /// 전족부 외번굴절.
        /// </summary>
        public string ForeFootValgus { get; set; }

        /// <summary>
        /// 좌측 아치 높이 비유지.
        /// </summary>
        public int LeftArchHeightNWBId { get; set; }

        /// <summary>
        /// 좌측 회내.
        /// </summary>
        public int LeftPronationId { get; set; }

        /// <summary>
        /// 좌측 전족부 외번굴절.
        /// </summary>
        public int LeftForeFootValgusId { get; set; }

        /// <summary>
        /// 좌측 아치 높이 비유지.
        /// </summary>
        public string LeftArchHeightNWB { get; set; }

        /// <summary>
        /// 좌측 회내.
        /// </summary>
        public string LeftPronation { get; set; }

        /// <summary>
        /// 좌측 전족부 외번굴절.
        /// </summary>
        public string LeftForeFootValgus { get; set; }

        /// <summary>
        /// 우측 아치 높이 비유지.
        /// </summary>
        public int RightArchHeightNWBId { get; set; }

        /// <summary>
        /// 우측 회내.
        /// </summary>
        public int RightPronationId { get; set; }

        /// <summary>
        /// 우측 전족부 외번굴절.
        /// </summary>
        public int RightForeFootValgusId { get; set; }

        /// <summary>
        /// 우측 아치 높이 비유지.
        /// </summary>
        public string RightArchHeightNwb { get; set; }

        /// <summary>
        /// 우측 회내.
        /// </summary>
        public string RightPronation { get; set; }

        /// <summary>
        /// 우측 전족부 외번굴절.
        /// </summary>
        public string RightForeFootValgus { get; set; }

        /// <summary>
        /// Leaves every int code and the deletion code at 0, CreatedDate at DateTime.MinValue, and
        /// every string at null until the importer sets them.
        /// </summary>
        public ExaminationInfo()
        { }

        /// <summary>
        /// Copy constructor. It builds a new record that holds the same creation date, deletion
        /// code, IDs, and overall, left and right finding codes and texts as info. The work is done
        /// by Clone, so the same null and type rules apply.
        /// </summary>
        public ExaminationInfo(ExaminationInfo info)
        {
            // Called from the constructor, so every property is copied from info before the new
            // object can be used.
            Clone(info);
        }

        /// <summary>
        /// Copies every public property of this runtime type from info onto this instance by
        /// reflection, so a property added later is copied with no change here. A null info throws
        /// when the first property is read.
        /// </summary>
        public void Clone(ExaminationInfo info)
        {
            // GetProperties lists the properties of the runtime type of this object, not of info.
            // If this is a subclass and info is only an ExaminationInfo, reading a subclass
            // property from info throws a TargetException.
            var list = this.GetType().GetProperties();

            foreach (var value in list)
            {
                // Value types such as the int codes, the short deletion code and CreatedDate are
                // copied by value. Reference values, the strings included, are assigned by
                // reference and not duplicated. Strings never change, so the copy behaves as
                // independent as long as the class only holds these types.
                value.SetValue(this, value.GetValue(info, null), null);
            }
        }
    }
}
